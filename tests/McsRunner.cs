/*
 * Starts mcs.exe from the test assembly's folder under mono, as a separate process with the data
 * folder as working directory, writes the given input to it and collects its output and error
 * streams. DataFolder is also where Mcs reads source files for its in-process runs. Output adds
 * /nologo and asserts that nothing was written to the error stream.
 */
using System.Diagnostics;
using System.IO;

namespace MiniCSharp.Tests
{
    /// <summary>
    /// Runs mcs.exe under mono as a user does, in the folder of the test data files.
    /// </summary>
    static class McsRunner
    {
        public static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(McsRunner).Assembly.Location), "data");

        public static void Run(string arguments, string input, out string output, out string error)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono",
                "\"" + Path.Combine(Path.GetDirectoryName(typeof(McsRunner).Assembly.Location), "mcs.exe") + "\" " + arguments);
            info.WorkingDirectory = DataFolder;
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(input ?? "");
                // Closing standard input gives the program end of input, so a read past the given
                // text returns at once instead of waiting forever.
                process.StandardInput.Close();
                string stderr = null;
                // The error stream is read on its own thread while this thread reads standard
                // output, so a child that fills one pipe cannot block while the other is waited
                // on; Join makes sure stderr is assigned before it is used.
                System.Threading.Thread reader = new System.Threading.Thread(() => stderr = process.StandardError.ReadToEnd());
                reader.Start();
                output = process.StandardOutput.ReadToEnd();
                reader.Join();
                process.WaitForExit();
                error = stderr;
            }
        }

        /// <summary>
        /// Output of a program run with /nologo; the error stream must be empty.
        /// </summary>
        public static string Output(string arguments, string input = null)
        {
            string output, error;
            Run("/nologo " + arguments, input, out output, out error);
            Xunit.Assert.Equal("", error);
            return output;
        }
    }
}
