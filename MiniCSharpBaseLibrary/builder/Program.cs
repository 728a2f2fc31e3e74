using System;
using System.Collections.Generic;
using System.IO;

using MiniCSharpInterpreter;

namespace MiniCSharpBaseLibraryBuilder
{
    /// <summary>
    /// mcsbaselibbuilder.exe declarations.mcs output.bin: compiles the base library's declarations
    /// in the compiler's special mode and writes the serialized types. Errors go to standard error
    /// and give exit code 1.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mcsbaselibbuilder.exe declarations.mcs output.bin");
                return 2;
            }

            MiniCSharpCompiler compiler = new MiniCSharpCompiler { CheckEntryPointEvidence = false };
            bool compiled;
            using (StreamReader reader = new StreamReader(args[0]))
            {
                // The library does not exist yet: the builder names its own assembly, which holds
                // no MiniCSharpLibrary, so no predefined types are loaded and all of them come from
                // the declarations.
                compiled = compiler.Compile(new List<CodeFile> { new CodeFile(args[0], reader) }, true,
                    typeof(Program).Assembly.Location);
            }

            foreach (CompilerError error in compiler.ErrorList)
            {
                Console.Error.WriteLine("{0}({1},{2}): {3} MCS{4:0000}: {5}", error.File, error.Position.Line,
                    error.Position.Column, error.IsWarning ? "warning" : "error", (int)error.Code, error.Message);
            }
            if (!compiled)
            {
                return 1;
            }

            File.WriteAllBytes(args[1], compiler.GetSerializedCode());
            return 0;
        }
    }
}
