/*
 * Parse sets MiniCSharpCompiler's private static runningCompiler by reflection, parses one text
 * with a fresh scanner and parser, asserts that no errors were reported, and clears the field
 * again in finally. Body wraps statements in a fixed class and method and returns that method's
 * statements. AssignedValue and Name cast down to the parts the tests compare. The error tests
 * instead go through Compile and check error codes and 1-based line and column positions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MiniCSharpInterpreter;
using Xunit;

namespace MiniCSharpInterpreter.Tests
{
    /// <summary>
    /// Tests of MiniCSharpLALR1Parser and its table: tree shapes straight from the parser (the
    /// semantic actions report into CurrentCompiler, which only Compile sets, so it is set here for
    /// the parse and cleared after), syntax errors through MiniCSharpCompiler.Compile.
    /// </summary>
    public class ParserTests
    {
        private static CompilationUnitNode Parse(string text)
        {
            MiniCSharpCompiler compiler = new MiniCSharpCompiler();
            // The field is looked up by its name as a string; if that name no longer matches,
            // GetField returns null and the SetValue call below throws NullReferenceException.
            FieldInfo running = typeof(MiniCSharpCompiler).GetField("runningCompiler", BindingFlags.Static | BindingFlags.NonPublic);
            running.SetValue(null, compiler);
            try
            {
                MiniCSharpScanner scanner = new MiniCSharpScanner();
                MiniCSharpLALR1Parser parser = new MiniCSharpLALR1Parser(scanner);
                compiler.ErrorList.CurrentFileName = "t.mcs";
                scanner.Input = new StringReader(text);
                CompilationUnitNode unit = (CompilationUnitNode)parser.Parse();
                // The assertion sits inside try, so a failing one still clears the field in
                // finally.
                Assert.Empty(compiler.ErrorList);
                return unit;
            }
            finally
            {
                running.SetValue(null, null);
            }
        }

        /// <summary>
        /// The statements of the body of the first member of class P in "class P { void M() { body } }".
        /// </summary>
        private static List<ProgramNode> Body(string statements)
        {
            CompilationUnitNode unit = Parse("class P\n{\n    void M()\n    {\n" + statements + "\n    }\n}\n");
            FunctionMemberNode method = (FunctionMemberNode)unit.Types.Single().MemberDeclarations.Single();
            return method.Body.Statements.ToList();
        }

        private static ExpressionNode AssignedValue(ProgramNode statement)
        {
            // Each cast throws InvalidCastException unless the statement has the form "x =
            // value;", so a wrong tree shape fails here as a cast error rather than as an
            // assertion.
            return ((AssignmentNode)((ExpressionStatementNode)statement).Expression).RightExpression;
        }

        private static string Name(ExpressionNode expression)
        {
            return ((SimpleNameExpressionNode)expression).Name;
        }

        [Fact]
        public void BinaryOperatorsGroupLeftAndByPrecedence()
        {
            // Traced: "a - b - c" must give Minus(Minus(a, b), c), with c on the outer right; "a +
            // b * c" must give Plus(a, Multiply(b, c)).
            List<ProgramNode> body = Body("x = a - b - c; x = a + b * c;");

            // a - b - c is (a - b) - c
            BinaryOperatorExpressionNode outer = (BinaryOperatorExpressionNode)AssignedValue(body[0]);
            Assert.Equal(BinaryExpressionOperator.Minus, outer.Operator);
            Assert.Equal("c", Name(outer.Right));
            BinaryOperatorExpressionNode inner = (BinaryOperatorExpressionNode)outer.Left;
            Assert.Equal(BinaryExpressionOperator.Minus, inner.Operator);
            Assert.Equal("a", Name(inner.Left));
            Assert.Equal("b", Name(inner.Right));

            // a + b * c is a + (b * c)
            BinaryOperatorExpressionNode sum = (BinaryOperatorExpressionNode)AssignedValue(body[1]);
            Assert.Equal(BinaryExpressionOperator.Plus, sum.Operator);
            Assert.Equal(BinaryExpressionOperator.Multiply, ((BinaryOperatorExpressionNode)sum.Right).Operator);
        }

        [Fact]
        public void ElseBindsToTheInnerIf()
        {
            IfElseStatementNode outer = (IfElseStatementNode)Body("if (x) if (y) s1(); else s2();").Single();
            Assert.Equal("x", Name(outer.Condition));
            // A null FalseStatement on the outer if, together with a non-null one on the inner if,
            // shows that the single else went to the inner if.
            Assert.Null(outer.FalseStatement);
            IfElseStatementNode inner = (IfElseStatementNode)outer.TrueStatement;
            Assert.Equal("y", Name(inner.Condition));
            Assert.NotNull(inner.FalseStatement);
        }

        [Fact]
        public void ParenthesizedNameBeforeAnOperandIsACast()
        {
            // Indexes 0 to 2 are casts: (int)y, (a)b and (int)-b. Indexes 3 and 4 put a plain name
            // in parentheses before a sign, and these must parse as binary operators.
            List<ProgramNode> body = Body("x = (int)y; x = (a)b; x = (int)-b; x = (a)-b; x = (a)+b;");
            Assert.IsType<CastExpressionNode>(AssignedValue(body[0]));
            Assert.IsType<CastExpressionNode>(AssignedValue(body[1]));
            Assert.IsType<CastExpressionNode>(AssignedValue(body[2]));
            // (a)-b and (a)+b are a subtraction and an addition, not casts of -b and +b
            Assert.Equal(BinaryExpressionOperator.Minus, ((BinaryOperatorExpressionNode)AssignedValue(body[3])).Operator);
            Assert.Equal(BinaryExpressionOperator.Plus, ((BinaryOperatorExpressionNode)AssignedValue(body[4])).Operator);
        }

        [Fact]
        public void ArrayTypeRankCountsEveryComma()
        {
            LocalVariableDeclarationNode local = (LocalVariableDeclarationNode)Body("int[,,] a;").Single();
            // "int[,,]" has two commas, and RankCount must be 3, one more than the comma count.
            Assert.Equal(3, local.Type.RankCount);
        }

        [Fact]
        public void MissingSemicolonIsReportedAtItsPlaceAndParsingGoesOn()
        {
            MiniCSharpCompiler compiler = new MiniCSharpCompiler();
            bool compiled = compiler.Compile(new List<CodeFile> { new CodeFile("t.mcs", new StringReader(
                "class P\n" +
                "{\n" +
                "    static void Main()\n" +
                "    {\n" +
                "        int a = 1\n" +
                "        int b = 2;\n" +
                "        a = b + ;\n" +
                "    }\n" +
                "}\n")) });
            Assert.False(compiled);
            CompilerError[] errors = compiler.ErrorList.ToArray();
            // the ';' missing after "int a = 1" is reported where the next token begins
            Assert.Contains(errors, e => e.Code == CompilerErrorCode.SymbolExpected && e.Message.Contains("';'") &&
                                         e.Position.Line == 6 && e.Position.Column == 9);
            // and the parse went on to the error on the next line
            Assert.Contains(errors, e => e.Code == CompilerErrorCode.SyntacticErrorOccured &&
                                         e.Position.Line == 7 && e.Position.Column == 17);
        }

        [Fact]
        public void RecoveryGoesOnFromTheStateThatTakesTheToken()
        {
            MiniCSharpCompiler compiler = new MiniCSharpCompiler();
            compiler.Compile(new List<CodeFile> { new CodeFile("t.mcs", new StringReader(
                "class P\n" +
                "{\n" +
                "    public static void Main(string[] args)\n" +
                "    {\n" +
                "        int a = 1;\n" +
                "        a = a * * 2;\n" +
                "        a = 3;\n" +
                "    }\n" +
                "}\n")) });
            // one error at the second '*', and none cascading from it
            CompilerError error = Assert.Single(compiler.ErrorList);
            Assert.Equal(new Position(6, 17), error.Position);
        }
    }
}
