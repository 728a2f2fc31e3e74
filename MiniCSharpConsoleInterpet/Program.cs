using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MiniCSharpInterpreter;
using System.Reflection;

namespace MiniCSharpConsoleInterpet
{
    /// <summary>
    /// MiniCSharp a text based interpreter
    /// </summary>
    class Program
    {
        private static List<CodeFile> files = new List<CodeFile>();
        private static MiniCSharpCompiler compiler = new MiniCSharpCompiler();

        private static List<string> fileNames = new List<string>();
        private static List<string> parameters = new List<string>();
        private static bool compileOnly = false;
        private static string[] arguments = null;
        private static List<string> programArguments = new List<string>();
        private static List<string> libraries = new List<string>();

        /// <summary>
        /// Entry point
        /// </summary>
        /// <param name="args">Input parameters</param>
        static void Main(string[] args)
        {
            #region Initialize compiler IO
            // Subscribe before any parameter or file checks, so that errors from those checks
            // reach the console too.
            compiler.ErrorList.ErrorAdded += ErrorListErrorAdded;
            compiler.StandardInput  = Console.In;
            compiler.StandardOutput = Console.Out;
            compiler.StandardError  = Console.Error;
            // No current file while options and file names are checked, so those errors print
            // without a file and position prefix.
            compiler.ErrorList.CurrentFileName = null;
            #endregion

            #region Process arguments
            bool valid = true;
            for (int i = 0; i < args.Length; i++)
            {
                // Once one argument lacks the leading slash, valid stays false, so every later
                // argument is taken as a file name even if it starts with "/".
                // ProcessInputFileName reports those as E119.
                if (!args[i].StartsWith("/"))
                {
                    valid = false;
                }

                if (valid)
                {
                    parameters.Add(args[i]);
                }
                else
                {
                    fileNames.Add(args[i]);
                }
            }
            #endregion
            
            #region Show header and help
            // The logo is written before help, so /help without /nologo shows both.
            if (!parameters.Contains("/nologo"))
            {
                WriteLogo();
            }
            
            if (parameters.Contains("/help") || parameters.Contains("/?"))
            {
                WriteHelp();
                return;
            }
            #endregion

            #region Process parameters and compile
            // Short-circuit: if any option is invalid, no input files are opened and nothing is
            // compiled.
            if (ProcessParam() && ProcessInputFileName())
            {
                compiler.Compile(files);
                if (compiler.CanInterpret && !compileOnly)
                {
                    // arguments stays null when no /args option was given.
                    compiler.Interpret(arguments);
                }
            }
            #endregion
        }
        #region Additional functions
        /// <summary>
        /// Analyze and process input parameters
        /// </summary>
        static bool ProcessParam()
        {
            // Defalt: no error
            bool valid = true;

            // Cycle through all parameeter
            foreach (string par in parameters)
            {
                // Exact, case-sensitive match, so "/C" or "/Help" fall through and are reported as
                // invalid.
                switch (par)
                {
                    // Ignore /help, /? and /nologo
                    case "/help":
                    case "/?":
                    case "/nologo":
                        continue;
                    
                    // Compile only.
                    case "/compileonly":
                    case "/c":
                        compileOnly = true;
                        continue;
                }

                // "/args:a b" gives { "/args", "a b" }. "/args:" gives { "/args" }, which has one
                // part and is therefore rejected below.
                string [] parts = SplitOnTwoParts(par, ':');
                
                if (parts.Length == 2)
                {
                    switch (parts[0])
                    {
                        // Command line argument for interpreted program.
                        case "/args":
                            {
                                // If argument is enclosed in "", remove them.
                                if (parts[1][0] == '"')
                                {
                                    // Drops the first and last character, so "\"x y\"" becomes "x
                                    // y".
                                    parts[1] = parts[1].Substring(1, parts[1].Length - 2);
                                }

                                // Split arguments on white space.
                                arguments = parts[1].Split(new char[0]);

                                continue;
                            }
                    }
                }

                // Reached only when no case above continued, so every unrecognised option is
                // reported here.
                valid = false;
                compiler.ErrorList.Add(CompilerErrorCode.UnrecognizedOption, par);
            }
            
            return valid;
        }

        /// <summary>
        /// Split string into two parts on first occurance of ch
        /// </summary>
        /// <param name="par">String to split</param>
        /// <param name="ch">Character on wich to split</param>
        /// <returns>splited string</returns>
        static string [] SplitOnTwoParts(string par, char ch)
        {
            int i = 0;
            // Search for split character
            while (i < par.Length && par[i] != ch)
            {
                i++;
            }

            // If split character is first character in string.
            if (i == 0)
            {
                // if lenght of parameter is one character return
                // empty array
                if (par.Length == 1)
                {
                    return new string[0];
                }
                // else return all parameters except first
                else
                {
                    // A leading split character is dropped: ":x" gives { "x" }.
                    return new string[] { par.Substring(1) };
                }
            }
            // If there is no split character, return whole string
            else if (i == par.Length)
            {
                return new string [] { par };
            }
            // If split character is last character in string
            else if (i == par.Length-1) 
            {
                // return all parameters except last
                return new string [] { par.Substring(0, par.Length-1) };
            }
            // Otherwise, return parts of string splited extactly
            // at split character, without split character
            else
            {
                // Splits at the first occurrence only, so "/args:a:b" gives { "/args", "a:b" }.
                return new string [] { par.Substring(0, i), par.Substring(i + 1) };
            }
        }

        /// <summary>
        /// Check that input parameterss are valid file names
        /// </summary>
        static bool ProcessInputFileName()
        {
            bool valid = true;

            // Cycle trhough input files.
            for (int i = 0; i < fileNames.Count; i++)
            {
                // The duplicate test below compares names as plain strings, so two different
                // spellings of the same path both pass it.
                string name = fileNames[i];

                // Valid: no error
                bool fileValid = true;
                
                // Cycle through previous input files.
                for (int j = 0; j < i; j++)
                {
                    // If same as previous file, E122
                    if (name == fileNames[j])
                    {
                        // Only the second and later occurrences are reported; the first copy is
                        // still opened.
                        compiler.ErrorList.Add(CompilerErrorCode.SourceFileAlreadySpecified, name);
                        fileValid = false;
                        break;
                    }
                }

                if (fileValid)
                {
                    // Check that filename exits
                    if (!File.Exists(name))
                    {
                        // If not, check wether it isn't parameter
                        if (name.StartsWith("/"))
                        {
                            // If it looks like parameter, report E119.
                            compiler.ErrorList.Add(CompilerErrorCode.AllParametersMustBeSpecifiedBeforeSourceFiles, name);
                        }
                        else
                        {
                            // If it is not parameter report E120 
                            compiler.ErrorList.Add(CompilerErrorCode.SourceFileCannotBeFound, name);
                        }
                        fileValid = false;
                    }
                    else
                    {
                        // Try to open file and add to list of input files to
                        // compiler.
                        try
                        {
                            // The reader is kept open inside CodeFile until compilation.
                            // FileShare.Read lets other processes read the file meanwhile.
                            files.Add(new CodeFile(name, new StreamReader(new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default)));
                        }
                        // On IO error or missing read permission, report E121
                        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                        {
                            compiler.ErrorList.Add(CompilerErrorCode.SourceFileCannotBeOpened, name);
                            fileValid = false;
                        }
                    }
                }

                // The loop does not stop at the first bad file, so all file problems are reported
                // in one run.
                valid &= fileValid;
            }

            return valid;
        }

        /// <summary>
        /// Print error to standart error stream
        /// </summary>
        /// <param name="error">Error</param>
        static void ErrorListErrorAdded(CompilerError error)
        {
            // The output looks like "a.cs(3,5): error MCS0042: text", or "warning MCS0042: text"
            // with no file. The code is padded to four digits.
            Console.Error.WriteLine("{0}{1} MCS{2:0000}: {3}",
                string.IsNullOrEmpty(error.File)?"":string.Format("{0}({1},{2}): ", error.File, error.Position.Line, error.Position.Column),
                error.IsWarning?"warning":"error",
                (int)error.Code,
                error.Message);
        }

        /// <summary>
        /// Prints help
        /// </summary>
        static void WriteHelp()
        {
            Console.WriteLine("Syntax: mcs.exe <parameters> <input files>");
            Console.WriteLine();
            Console.WriteLine("Parameters:");

            Console.WriteLine("/help                 Displays this usage message. (Short form: /?)");
            Console.WriteLine("/nologo               Suppress compiler information message.");
            Console.WriteLine("/compileonly          The compiled program is NOT run after");
            Console.WriteLine("                      successfull compilation. (Short form: /c)");
            Console.WriteLine("/args:<text>          Specifies arguments for interpreted program.");
            Console.WriteLine("                      <text> contains one or more space-separated strings.");
            Console.WriteLine("                      If there are more arguments, whole <text> must");
            Console.WriteLine("                      be enclosed with \"\".");
        }

        /// <summary>
        /// Print logo with version
        /// </summary>
        static void WriteLogo()
        {
            Console.WriteLine("MiniC# Console Interpretative Compiler version {0}.", Assembly.GetExecutingAssembly().GetName().Version);
            Console.WriteLine("Copyright (c) Jan Novak 2006.");
            Console.WriteLine();
        } 
        #endregion
    }
}
