/*
 * Starts the console compiler as a separate process on test data files and checks its exact
 * standard output and standard error. The cases cover running with input and arguments, the
 * compile-only switches, the help text, diagnostics, bad options and files, and a run-time fault.
 * McsRunner.Output returns standard output for an argument string and optional input, and
 * McsRunner.Run also hands back standard error. Standard error is compared after CRLF is turned
 * into LF, so the checks hold for either line ending.
 */
using Xunit;

namespace MiniCSharp.Tests
{
    /// <summary>
    /// The jobs of mcs.exe, run as a process under mono the way a user runs it.
    /// </summary>
    public class ConsoleTests
    {
        [Fact]
        public void CompilesAndRunsTwoFilesWithInput()
        {
            Assert.Equal("Hello, World!\n", McsRunner.Output("Greeter.mcs GreetMain.mcs", "World\n"));
        }

        [Fact]
        public void ArgumentsReachMain()
        {
            // The whole option is one process argument, and its quoted value one two still reaches
            // Main as two arguments, [one] and [two]. No input is supplied, so the greeting has an
            // empty name.
            Assert.Equal("Hello, !\n[one]\n[two]\n", McsRunner.Output("\"/args:\\\"one two\\\"\" Greeter.mcs GreetMain.mcs"));
            Assert.Equal("Hello, !\n[x]\n", McsRunner.Output("/args:x Greeter.mcs GreetMain.mcs"));
        }

        [Fact]
        public void CompileOnlyRunsNothing()
        {
            // /compileonly and its short form /c compile without running, so even the greeting is
            // absent.
            Assert.Equal("", McsRunner.Output("/compileonly Greeter.mcs GreetMain.mcs"));
            Assert.Equal("", McsRunner.Output("/c Greeter.mcs GreetMain.mcs"));
        }

        [Fact]
        public void HelpFollowsTheBannerUnlessNologo()
        {
            string output, error;
            McsRunner.Run("/help", null, out output, out error);
            // Without /nologo the banner comes first and the syntax text follows after a newline.
            // The /? case expects the syntax text at the very start.
            Assert.StartsWith("MiniC# Console Interpretative Compiler version", output);
            Assert.Contains("\nSyntax: mcs.exe <parameters> <input files>", output);
            Assert.StartsWith("Syntax: mcs.exe", McsRunner.Output("/?"));
        }

        [Fact]
        public void ErrorsAndWarningsArePrintedAndNothingRuns()
        {
            string output, error;
            McsRunner.Run("/nologo WrongType.mcs", null, out output, out error);
            Assert.Equal("", output);
            // A compile error leaves standard output empty because nothing runs, and the
            // diagnostic goes to standard error as file(line,col): error MCSnnnn: text.
            Assert.Equal("WrongType.mcs(5,13): error MCS0020: Cannot implicitly convert type 'string' to type 'int'\n", error.Replace("\r\n", "\n"));
        }

        /// <summary>
        /// Each case is prefixed with /nologo, so standard error holds just one message. The cases
        /// are an unknown option (including /Help, which differs from /help only in letter case),
        /// an option after a source file, a file that does not exist, and a file named twice.
        /// </summary>
        [Theory]
        [InlineData("/x", "error MCS0123: Unrecognized option '/x'")]
        [InlineData("/Help", "error MCS0123: Unrecognized option '/Help'")]
        [InlineData("Greeter.mcs /c", "error MCS0119: All parameters must be specified before source files ('/c')")]
        [InlineData("missing.mcs", "error MCS0120: Source file 'missing.mcs' cannot be found")]
        [InlineData("Greeter.mcs Greeter.mcs", "error MCS0122: Source file 'Greeter.mcs' already specified")]
        public void BadOptionsAndFiles(string arguments, string message)
        {
            string output, error;
            McsRunner.Run("/nologo " + arguments, null, out output, out error);
            Assert.Equal(message + "\n", error.Replace("\r\n", "\n"));
        }

        [Fact]
        public void RunTimeFaultEndsTheRunAfterTheWarning()
        {
            string output, error;
            McsRunner.Run("/nologo Faulty.mcs", null, out output, out error);
            // The warning does not stop the run: the program prints before, and the division by
            // zero then ends it. The warning and the start of the fault appear in that order on
            // standard error.
            Assert.Equal("before\n", output);
            Assert.StartsWith("Faulty.mcs(5,13): warning MCS1002: The variable 'unused' is assigned but its value is never used\n" +
                "Exception 'DivisionByZero': ", error.Replace("\r\n", "\n"));
        }
    }
}
