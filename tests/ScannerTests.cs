/*
 * Checks MiniCSharpScanner in two ways. Scan feeds a string to a bare scanner and collects its
 * tokens, so names, values, token numbers, positions and the Erroneous flag can be checked
 * directly. CompileErrors puts a one-file program named t.mcs through the whole compiler and
 * returns its error list, whose codes, lines and columns AssertError looks up.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniCSharpInterpreter;
using Xunit;

namespace MiniCSharpInterpreter.Tests
{
    /// <summary>
    /// Tests of MiniCSharpScanner: token streams straight from the scanner, errors through
    /// MiniCSharpCompiler.Compile (the scanner reports into CurrentCompiler, which only Compile sets).
    /// </summary>
    public class ScannerTests
    {
        /// <summary>
        /// The do-while also adds the end-of-input token, so the list is never empty. Tests that
        /// want only real tokens drop it with Take(Count - 1).
        /// </summary>
        private static List<Token> Scan(string text)
        {
            MiniCSharpScanner scanner = new MiniCSharpScanner();
            scanner.Input = new StringReader(text);
            List<Token> tokens = new List<Token>();
            Token token;
            do
            {
                token = scanner.GetToken();
                tokens.Add(token);
            }
            while (token.Number != scanner.EOITokenNumber);
            return tokens;
        }

        private static CompilerError[] CompileErrors(string text)
        {
            // A fresh compiler for each call keeps one test's errors from mixing with another's.
            // The whole list is returned, not only the scanner's errors.
            MiniCSharpCompiler compiler = new MiniCSharpCompiler();
            compiler.Compile(new List<CodeFile> { new CodeFile("t.mcs", new StringReader(text)) });
            return compiler.ErrorList.ToArray();
        }

        private static void AssertError(CompilerError[] errors, CompilerErrorCode code, int line, int column)
        {
            // Passes if any error matches the code, line and column; other errors in the list are
            // ignored.
            Assert.Contains(errors, e => e.Code == code && e.Position.Line == line && e.Position.Column == column);
        }

        [Fact]
        public void EachLiteralKind()
        {
            // 3000000000 does not fit an int, so it becomes LONGLITERAL, and 5L does so by its
            // suffix. 0x1F is the hex int 31. 1.5f, 2.5, 1e3 and 1.25m share FLOATLITERAL, while
            // their values keep the types float, double, double and decimal.
            List<Token> tokens = Scan("x 42 3000000000 5L 0x1F 1.5f 2.5 1e3 1.25m 'a' '\\n' \"a\\tb\\\"\" @\"c:\\d \"\"q\"\"\" true false null");
            Assert.Equal(new[] { "IDENTIFIER", "INTLITERAL", "LONGLITERAL", "LONGLITERAL", "INTLITERAL",
                                 "FLOATLITERAL", "FLOATLITERAL", "FLOATLITERAL", "FLOATLITERAL",
                                 "CHARLITERAL", "CHARLITERAL", "STRINGLITERAL", "VERBATIM_STRINGLITERAL",
                                 "true", "false", "null" },
                         tokens.Take(tokens.Count - 1).Select(t => t.Name));
            Assert.Equal("x", tokens[0].Value);
            Assert.Equal(42, tokens[1].Value);
            Assert.Equal(3000000000L, tokens[2].Value);
            Assert.Equal(5L, tokens[3].Value);
            Assert.Equal(31, tokens[4].Value);
            Assert.Equal(1.5f, tokens[5].Value);
            Assert.Equal(2.5, tokens[6].Value);
            Assert.Equal(1000.0, tokens[7].Value);
            Assert.Equal(1.25m, tokens[8].Value);
            Assert.Equal('a', tokens[9].Value);
            Assert.Equal('\n', tokens[10].Value);
            Assert.Equal("a\tb\"", tokens[11].Value);
            Assert.Equal("c:\\d \"q\"", tokens[12].Value);
            // Keywords are checked by token number as well as by name.
            Assert.Equal(96, tokens[13].Number);
            Assert.Equal(97, tokens[14].Number);
            Assert.Equal(98, tokens[15].Number);
            Assert.All(tokens, t => Assert.False(t.Erroneous));
        }

        [Fact]
        public void LongestMatchForOperators()
        {
            // Longest match makes <<= one token and takes >> whole before c. Columns start at 1:
            // <<= begins at column 2 and its last character = is at 4, so EndPosition 5 is one
            // past it.
            List<Token> tokens = Scan("a<<=b>>c");
            Assert.Equal(new[] { "IDENTIFIER", "<<=", "IDENTIFIER", ">>", "IDENTIFIER", "end of input" },
                         tokens.Select(t => t.Name));
            Assert.Equal(new Position(1, 2), tokens[1].StartPosition);
            Assert.Equal(new Position(1, 5), tokens[1].EndPosition);
        }

        [Fact]
        public void CommentsAndLineEndsAreSkipped()
        {
            List<Token> tokens = Scan("a // one\r\n/* two\r three */ b\n\tc");
            Assert.Equal(new[] { "a", "b", "c" }, tokens.Take(3).Select(t => (string)t.Value));
            Assert.Equal(new Position(1, 1), tokens[0].StartPosition);
            Assert.Equal(new Position(3, 11), tokens[1].StartPosition);
            Assert.Equal(new Position(4, 2), tokens[2].StartPosition);
        }

        [Fact]
        public void BadCharacterIsReportedAndSkipped()
        {
            // The bad character yields no token; scanning goes on and flags the next token, b, as
            // Erroneous.
            List<Token> tokens = Scan("a # b");
            Assert.Equal(new[] { "a", "b" }, tokens.Take(2).Select(t => (string)t.Value));
            Assert.True(tokens[1].Erroneous);

            CompilerError[] errors = CompileErrors("class A { # }");
            // In a compiled program '#' is reported at its own column, 11, and the message quotes
            // the character.
            AssertError(errors, CompilerErrorCode.UnexpectedCharacter, 1, 11);
            Assert.Contains(errors, e => e.Message.Contains("'#'"));
        }

        [Fact]
        public void UnterminatedStringEndsAtTheLineEnd()
        {
            // The string stops at the line end with the text read so far, abc, flagged Erroneous.
            // Scanning resumes with x on the next line.
            List<Token> tokens = Scan("\"abc\nx");
            Assert.Equal("STRINGLITERAL", tokens[0].Name);
            Assert.Equal("abc", tokens[0].Value);
            Assert.True(tokens[0].Erroneous);
            Assert.Equal("x", tokens[1].Value);

            CompilerError[] errors = CompileErrors("class A { string s = \"abc\n; }");
            // The error points at the opening quote, column 22.
            AssertError(errors, CompilerErrorCode.NewLineInCostant, 1, 22);
        }

        [Fact]
        public void BadEscapeAndBadCharacterLiterals()
        {
            Assert.True(Scan("\"a\\qb\"")[0].Erroneous);

            // Each error points at the literal's first character: the string at 22, '' at 39 and
            // 'xy' at 52.
            CompilerError[] errors = CompileErrors("class A { string s = \"a\\qb\"; char c = ''; char d = 'xy'; }");
            AssertError(errors, CompilerErrorCode.UnrecognizedEscapeSequence, 1, 22);
            AssertError(errors, CompilerErrorCode.EmptyCharacterLiteral, 1, 39);
            AssertError(errors, CompilerErrorCode.TooManyCharactersInCharacterLiteral, 1, 52);
        }

        [Fact]
        public void NumberErrors()
        {
            // A number beyond the long range still comes back as a token, flagged Erroneous.
            Assert.True(Scan("99999999999999999999")[0].Erroneous);

            CompilerError[] errors = CompileErrors(
                "class A { long a = 99999999999999999999; int b = 12abc; float c = 1e39f; }");
            AssertError(errors, CompilerErrorCode.IntegerConstantTooLong, 1, 20);
            AssertError(errors, CompilerErrorCode.InvalidNumber, 1, 50);
            AssertError(errors, CompilerErrorCode.FloatingPointConstantOutsideRange, 1, 67);
        }
    }
}
