/*
 * Wraps an expression used as a statement. Analysis reports expressions that may not stand alone,
 * analyzes the expression, and makes the end point reachable exactly when the statement is.
 * Generation emits only the expression's Basic instructions, without requesting LoadValue.
 */
namespace MiniCSharpInterpreter
{
    class ExpressionStatementNode : StatementNode
    {
        private ExpressionNode expression;

        public ExpressionStatementNode(ExpressionNode ex) { expression = ex; }

        public ExpressionNode Expression { get { return expression; } }

        public override void AnalyzeExecutableCode(FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace, IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement)
        {
            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);
            // The error is reported but analysis continues, so errors inside the expression are
            // still found.
            if (!expression.IsStatementExpression) AddError(CompilerErrorCode.OnlySomeExpressionCanBeUsedAsAStatement);
            expression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
            endPointReachable = reachable;
            if (expression.Erroneous) erroneous = true;
        }

        public override void GenerateInstructions(InstructionSequence instructions)
        {
            // Unreachable statements emit no instructions.
            if (Reachable) Expression.GenerateInstructions(instructions, ExpressionInstructionsType.Basic);
        }
    }
}
