/*
 * Each example program is read from the data folder, compiled and interpreted in process through
 * Mcs, and its whole output is compared, newlines already turned to "\n", with one fixed expected
 * string. Output first asserts that the error list is empty, so a warning alone fails a test even
 * when the output matches. The two error tests check what the compiler reports rather than what a
 * program prints: one reads formatted error strings from a data file, the other calls
 * MiniCSharpCompiler directly with a library file that does not exist.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using MiniCSharpInterpreter;
using Xunit;

namespace MiniCSharp.Tests
{
    /// <summary>
    /// L3 expressions and L4 base library: example programs of tests/data compiled and run in process,
    /// with the whole output that C# gives for the same program.
    /// </summary>
    public class LanguageExpressionsLibraryTests
    {
        [Fact]
        public void ExpressionsProgramPrintsWhatCSharpPrints()
        {
            // The expected text is compared as one string, so a single differing character
            // anywhere fails the test without pointing at the line; each line of it holds the
            // results of one group of expressions, separated by spaces.
            Assert.Equal(
                "22 12 85 3 2 -3 -2\n" +
                "10000000017 30000000000 588235294 4 5 1.25 19.5 0.5\n" +
                "3.75 0.416666666666667 18.25 -9999999998.75 1.5 21.0 2.625 27.5 1.5 0.6666667\n" +
                "-17 5 False -18 -10000000001 -1.25 -10.5 1 21 20 136 -5 1250000000 0\n" +
                "False True False True False True False True\n" +
                "False True False calls=4\n" +
                "28 8 3 4 abc5 4\n" +
                "18 xy 3 2 5.5\n" +
                "7 5 7 7 5 10 12 0 -2 1 3 5.5 5.5 2.5 1.5 b 8\n" +
                "big 2.5 high\n" +
                "3 -1 44 9464 -2 1.25 1.5 C 122 191 -64771072\n" +
                "Rex True False True False True Dog Rex Animal Cat 5 True 2\n" +
                "3 8 6.5 two1c4 6 23 84 5 46\n" +
                "H o5 True Hello12 3Hello HellocTrue2.5 |x42yz42\n" +
                "1099511627776 Hi there 10.0 5 8 1024 Infinity 98 b\n" +
                "Blue 6 True Green Green 7\n" +
                "3 4 2 int,int int,long\n" +
                "14 1 4 7 -0.5 85 0 6 16\n",
                Mcs.Output("Expressions.mcs"));
        }

        /// <summary>
        /// Math.Round(2.5) is 2 (halves to even); DayOfWeek is an int in MiniC#; the DateTime strings
        /// use the current culture, set to the invariant one here. The bad placeholder ends the run.
        /// </summary>
        [Fact]
        public void LibraryProgramPrintsWhatCSharpPrints()
        {
            // The culture is set on the current thread and not reset afterwards, so it stays in
            // force for anything run later on this thread.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // The input text fills StandardInput, and the program's reads take its lines in order.
            // The last expected line is an exception message: Mcs.Run points StandardError at the
            // same writer as StandardOutput, so the message ending the run lands in the compared
            // output.
            Assert.Equal(
                "Name? Hello Ann 120 y\n" +
                "[ and more] True\n" +
                "\n" +
                "\n" +
                "Item Named! Named! Named!\n" +
                "12 W World HELLO, WORLD hello, world Hello, World\n" +
                "1 -1 0 True\n" +
                "True False True ac pq\n" +
                "a-7-a True no args |2.5<>\n" +
                "qQzx\n" +
                "True 255 -300 -42 1234567890123 1.5 0.3 1.10 7 0.333333333333333\n" +
                "-1 1 0 True True True True False\n" +
                "1.79769313486232E+308 4.94065645841247E-324 -3.402823E+38 NaN Infinity -Infinity\n" +
                "True True False False\n" +
                "True 200 False 0\n" +
                "True z True -123\n" +
                "True 42 False 0\n" +
                "True 9000000000 True 2.5\n" +
                "True -0.125 True 3.14 False 0\n" +
                "2 3.14 2.34 8 4 1024 -2 2\n" +
                "0 1 0 1.5707963267949 0 0.785398163397448 0 1 0\n" +
                "2.71828182845905 2 3 3 1\n" +
                "2024-2-29 13:5:9.250 60 4\n" +
                "True False 28 1 9999 True\n" +
                "02/29/2024 13:05:09 | 02/29/2024 | Thursday, 29 February 2024 | 13:05 | 13:05:09\n" +
                "6 2 3 5 5 9 3 1\n" +
                "Clubs Clubs True False Hearts 9\n" +
                "Exception 'InvalidFormatString': Format string is invalid\n",
                Mcs.Output("Library.mcs", "Ann\nxy and more\n"));
        }

        /// <summary>
        /// A constant division by zero or overflow is reported where it occurs (it used to end the
        /// compile with an internal compiler error).
        /// </summary>
        [Fact]
        public void ConstantFoldingReportsDivisionByZeroAndOverflow()
        {
            // Mcs.Errors gives each message as "file(line,col): error MCSnnnn: text", so each
            // StartsWith below pins file, line, column, severity and code together while leaving
            // the message text unchecked.
            string[] errors = Mcs.Errors("ConstantErrors.mcs");
            Assert.Contains(errors, e => e.StartsWith("ConstantErrors.mcs(5,17): error MCS0098:"));
            Assert.Contains(errors, e => e.StartsWith("ConstantErrors.mcs(6,17): error MCS0097:"));
            Assert.Contains(errors, e => e.StartsWith("ConstantErrors.mcs(7,18): error MCS0097:"));
            // Contains searches each whole string, message text included, so no message may
            // mention this code at all.
            Assert.DoesNotContain(errors, e => e.Contains("MCS0053"));
        }

        [Fact]
        public void MissingLibraryIsReportedNotThrown()
        {
            MiniCSharpCompiler compiler = new MiniCSharpCompiler();
            // The library file name exists nowhere, so Compile must return false. If it threw
            // instead, the exception would escape and fail the test before any assertion runs.
            Assert.False(compiler.Compile(new List<CodeFile> { new CodeFile("a.mcs", new StringReader("class A { }")) }, false, "nosuch.dll"));
            // The failure must appear in ErrorList with this code; its position and text are not
            // checked.
            Assert.Contains(compiler.ErrorList, e => e.Code == CompilerErrorCode.LibraryFileCouldNotBeLoaded);
        }
    }
}
