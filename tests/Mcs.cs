using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniCSharpInterpreter;

namespace MiniCSharp.Tests
{
    /// <summary>
    /// Compiles and runs MiniC# files of the test data in process, as mcs.exe does: Compile, then
    /// Interpret when it succeeded. Errors come back in mcs.exe's form, "file(line,col): error MCSnnnn: text".
    /// </summary>
    static class Mcs
    {
        public static string Run(string[] files, string input, out string[] errors, params string[] args)
        {
            MiniCSharpCompiler compiler = new MiniCSharpCompiler();
            StringWriter output = new StringWriter();
            compiler.StandardInput = new StringReader(input ?? "");
            compiler.StandardOutput = output;
            compiler.StandardError = output;
            compiler.Compile(files.Select(f => new CodeFile(f, new StringReader(File.ReadAllText(Path.Combine(McsRunner.DataFolder, f))))).ToList());
            errors = compiler.ErrorList.Select(e => string.Format("{0}({1},{2}): {3} MCS{4:0000}: {5}", e.File, e.Position.Line,
                e.Position.Column, e.IsWarning ? "warning" : "error", (int)e.Code, e.Message)).ToArray();
            if (compiler.CanInterpret)
            {
                compiler.Interpret(args.Length == 0 ? null : args);
            }
            return output.ToString().Replace("\r\n", "\n");
        }

        /// <summary>
        /// Output of one file that must compile without errors or warnings.
        /// </summary>
        public static string Output(string file, string input = null)
        {
            string[] errors;
            string output = Run(new[] { file }, input, out errors);
            Xunit.Assert.Empty(errors);
            return output;
        }

        /// <summary>
        /// Errors and warnings of one file, in mcs.exe's form.
        /// </summary>
        public static string[] Errors(string file)
        {
            string[] errors;
            Run(new[] { file }, null, out errors);
            return errors;
        }
    }
}
