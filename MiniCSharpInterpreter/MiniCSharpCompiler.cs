/*
 * Drives compilation and interpretation of a set of code files. Compile parses every file and
 * loads the base library's types. It then analyses member declarations, type declarations
 * (collecting entry points) and executable code across all units in that order, stopping after any
 * stage that leaves errors. A static field holds the instance currently compiling or interpreting,
 * so only one instance may do either at a time, and other code reaches it through CurrentCompiler.
 * Interpret runs only after a successful Compile and steps instructions until no function member
 * is active. Library subclasses supply prebuilt types through BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;

namespace MiniCSharpInterpreter
{
    /// <summary>
    /// Receives a stage message and a percentage; Compile reports 0, 25, 50, 75, 95 and 100.
    /// </summary>
    public delegate void CompileProgressChangedEventHandler(string message, byte percentage);

    public class MiniCSharpCompiler
    {
        public event CompileProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Set when Compile or Interpret starts and cleared in their finally blocks; a second start
        /// while it is set throws InvalidOperationException.
        /// </summary>
        private static MiniCSharpCompiler runningCompiler;

        private MiniCSharpLibrary libraryObject;
        /// <summary>
        /// True only when the last Compile got past all its stages with an empty error list; Clear
        /// resets it.
        /// </summary>
        private bool canInterpret;
        private bool specialMode;

        private TextReader standardInput;
        private TextWriter standardOutput;
        private TextWriter standardError;

        private MiniCSharpScanner scanner;
        private MiniCSharpLALR1Parser parser;
        private MethodDeclarationNode entryPoint;

        /// <summary>
        /// File name resolved against the directory of the executing assembly; a non-null
        /// libraryFile argument to Compile replaces it for later compiles too.
        /// </summary>
        private string libraryFile = "mcsbaselib.dll";
        private CompilerErrorList errorList;
        private TypeTable typeTable;
        /// <summary>
        /// When false, Compile leaves entryPoint unchanged instead of searching for exactly one
        /// entry point.
        /// </summary>
        private bool checkEntryPointEvidence = true;
        private List<CompilationUnitNode> compilationUnits;


        /// <summary>
        /// The parser reads from this scanner, and Compile feeds each file to the scanner before
        /// parsing it.
        /// </summary>
        public MiniCSharpCompiler()
        {
            scanner = new MiniCSharpScanner();
            parser = new MiniCSharpLALR1Parser(scanner);
            errorList = new CompilerErrorList();
            typeTable = new TypeTable();
            compilationUnits = new List<CompilationUnitNode>();
        }

        public static MiniCSharpCompiler CurrentCompiler
        {
            get { return runningCompiler; }
        }

        public bool CanInterpret
        {
            get { return canInterpret; }
        }

        public bool CheckEntryPointEvidence
        {
            get { return checkEntryPointEvidence; }
            set { checkEntryPointEvidence = value; }
        }

        public CompilerErrorList ErrorList
        {
            get { return errorList; }
        }

        public TextWriter StandardOutput
        {
            get { return standardOutput; }
            set { standardOutput = value; }
        }

        public TextReader StandardInput
        {
            get { return standardInput; }
            set { standardInput = value; }
        }

        public TextWriter StandardError
        {
            get { return standardError; }
            set { standardError = value; }
        }

        internal bool SpecialMode
        {
            get { return specialMode; }
        }

        internal TypeTable TypeTable
        {
            get { return typeTable; }
        }

        internal MiniCSharpLibrary LibraryObject
        {
            get { return libraryObject; }
        }


        /// <summary>
        /// Refused while this instance is running; the error list and type table are left as they
        /// are.
        /// </summary>
        public void Clear()
        {
            if (this == runningCompiler)
            {
                throw new InvalidOperationException("This instance is running");
            }

            compilationUnits.Clear();
            canInterpret = false;
        }

        public bool Compile(List<CodeFile> codeFiles)
        {
            return Compile(codeFiles, false, null);
        }

        public bool Compile(List<CodeFile> codeFiles, bool specialMode, string libraryFile)
        {
            if (libraryFile != null)
            {
                this.libraryFile = libraryFile;
            }

            // This check runs before the try, so a rejected call throws without touching the
            // running instance's state.
            if (runningCompiler == null)
            {
                runningCompiler = this;
                this.specialMode = specialMode;
            }
            else
            {
                throw new InvalidOperationException("Another Instance is running");
            }

            try
            {
                OnProgressChanged("Compilation started", 0);

                //clean lists to new compilation
                errorList.Clear();
                typeTable.Clear();
                compilationUnits.Clear();
                // Predefined operator tables are static and are reset for each compilation.
                PredefinedOperators.Clear();

                List<MethodDeclarationNode> foundEntryPoints = new List<MethodDeclarationNode>();
                foreach (CodeFile code in codeFiles)
                {
                    // Errors raised while parsing this file are attributed to its name.
                    errorList.CurrentFileName = code.Name;
                    scanner.Input = code.Text;
                    CompilationUnitNode unit = (CompilationUnitNode) parser.Parse();
                    // Units that the parser returns as null are not kept.
                    if (unit != null)
                    {
                        compilationUnits.Add(unit);
                    }
                }

                OnProgressChanged("Syntactic analysis finished", 25);

                //return if there are syntactic errors
                if (errorList.Erroneus)
                {
                    return false;
                }

                // A failed library load only adds an error, which is caught by the check after
                // member analysis, so member analysis still runs.
                LoadLibrary();

                // compilation stage 2 - code analysis
                foreach (CompilationUnitNode unit in compilationUnits)
                {
                    unit.AnalyzeTypeMemberDeclarations();
                }

                OnProgressChanged("Semantic analysis of types members finished", 50);

                //return if there are semantic errors
                if (errorList.Erroneus)
                {
                    return false;
                }

                foreach (CompilationUnitNode unit in compilationUnits)
                {
                    unit.AnalyzeTypeDeclarations();
                    // Entry points from all units are pooled and checked together once the
                    // executable code passes.
                    unit.AppendEntryPoints(foundEntryPoints);
                }

                OnProgressChanged("Semantic analysis of types finished", 75);

                //return if there are semantic errors
                if (errorList.Erroneus)
                {
                    return false;
                }

                foreach (CompilationUnitNode unit in compilationUnits)
                {
                    unit.AnalyzeExecutableCode();
                }

                OnProgressChanged("Semantic analysis of executable code finished", 95);

                //return if there are semantic errors
                if (errorList.Erroneus)
                {
                    return false;
                }

                if (checkEntryPointEvidence)
                {
                    entryPoint = CheckEntryPoints(foundEntryPoints);
                }

                OnProgressChanged("Compilation finished", 100);
            }
            catch (Exception)
            {
                ErrorList.Add(CompilerErrorCode.InternalCompilerError);

            }
            finally
            {
                // Runs on every exit, including the early returns. canInterpret is therefore false
                // after any stopped stage, and only the lines after the try set it true.
                runningCompiler = null;
                canInterpret = false;
            }

            canInterpret = !errorList.Erroneus;
            return !errorList.Erroneus;
        }

        /// <summary>
        /// Entry-point errors have no file or source position, so the file name is blanked and
        /// position (0, 0) is used. Any count other than one yields null and an error.
        /// </summary>
        private MethodDeclarationNode CheckEntryPoints(List<MethodDeclarationNode> foundEntryPoints)
        {
            errorList.CurrentFileName = "";

            if (foundEntryPoints.Count > 1)
            {
                AddError(new Position(0, 0), CompilerErrorCode.ProgramHasMoreThanOneEntryPointDefined);
                return null;
            }
            if (foundEntryPoints.Count == 0)
            {
                AddError(new Position(0, 0), CompilerErrorCode.ProgramHasNoEntryPointDefined);
                return null;
            }
            return foundEntryPoints[0];
        }

        private void AddError(Position pos, CompilerErrorCode code, params object[] args)
        {
            ErrorList.Add(pos, code, args);
        }

        private void AddError(CompilerErrorCode code, params object[] args)
        {
            ErrorList.Add(new Position(), code, args);
        }

        private void OnProgressChanged(string message, byte percentage)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(message, percentage);
            }
        }

        /// <summary>
        /// Without a successful compile, this returns at once without running anything.
        /// </summary>
        public int Interpret(params string[] args)
        {
            int returnValue = 0;
            if (!canInterpret) return returnValue;

            if (runningCompiler == null)
            {
                runningCompiler = this;
            }
            else
            {
                throw new InvalidOperationException("Another Instance is running");
            }

            try
            {
                InterpretationEnvironment environment = new InterpretationEnvironment();
                environment.StdOutput = standardOutput;
                environment.StdInput = standardInput;
                environment.StdError = standardError;

                Interpret(environment, args);
            }
            catch (InterpretationException ex)
            {
                // Arguments are swapped by index, so the output reads "Exception 'code': message".
                standardError.WriteLine("Exception '{1}': {0}", ex.Message, ex.Code);
            }
            catch (ThreadAbortException)
            {
                // ResetAbort cancels a thread abort raised during interpretation, so it ends only
                // the program run and not the calling thread.
                Thread.ResetAbort();
            }
            finally
            {
                runningCompiler = null;
            }

            return returnValue;
        }

        /// <summary>
        /// The argument array is pushed as the entry point's parameter before the Call instruction
        /// sets up its frame. The loop then executes the instruction at the current pointer of
        /// whichever function member is active, until the environment reports none.
        /// </summary>
        private void Interpret(InterpretationEnvironment env, string[] args)
        {
            env.PushEvalStack(ProcessArgs(args));
            new InstructionWithFunctionMember(InstructionCode.Call, entryPoint).Interpret(env);
            while (env.ActualFunctionMember != null)
            {
                env.ActualFunctionMember.Instructions[env.InstructionPointer].Interpret(env);
            }
        }

        /// <summary>
        /// Each argument becomes a "string" object whose first field holds the text. Example: {"a",
        /// "b"} becomes a string[] of length 2, and null becomes an empty string[].
        /// </summary>
        private ArrayObjectData ProcessArgs(string[] args)
        {
            ArrayObjectData result;
            if (args != null)
            {
                result = new ArrayObjectData("string[]", new int[] {args.Length});
                for (int i = 0; i < args.Length; i++)
                {
                    ClassObjectData argItem = new ClassObjectData("string");
                    argItem.Fields[0] = new StringObjectData(args[i]);
                    result.Elements.SetValue(argItem, i);
                }
            }
            else
            {
                result = new ArrayObjectData("string[]", new int[] {0});
            }
            return result;
        }

        /// <summary>
        /// Lists every function member of each unit, followed by its instructions prefixed by a
        /// right-aligned three-character index.
        /// </summary>
        public string Disassembly()
        {
            StringWriter writer = new StringWriter();

            foreach (CompilationUnitNode unit in compilationUnits)
            {
                writer.WriteLine("Unit {0}:", unit.FileName);
                writer.WriteLine("-----------------");

                foreach (TypeDeclarationNode type in unit.Types)
                {
                    foreach (TypeMemberDeclarationNode member in type.MemberDeclarations)
                    {
                        if (member is FunctionMemberNode)
                        {
                            writer.WriteLine();
                            writer.WriteLine(member);
                            writer.WriteLine("-----------------");
                            FunctionMemberNode function = (FunctionMemberNode) member;
                            for (int i = 0; i < function.Instructions.Count; i++)
                            {
                                writer.WriteLine("{0,3} {1}", i, function.Instructions[i]);
                            }
                        }
                    }
                }
            }

            return writer.ToString();
        }

        /// <summary>
        /// Reads each unit's FileName from disk, so those names must be readable paths. With no
        /// compiled units, the result is null.
        /// </summary>
        public string GetCodeFilesTexts()
        {
            string codeFilesTexts = null;

            foreach (CompilationUnitNode unit in compilationUnits)
            {
                StreamReader sr = new StreamReader(unit.FileName);
                codeFilesTexts += string.Format("Code file: {0} \n--\n{1}\n--\n", unit.FileName,
                    sr.ReadToEnd());

                sr.Close();
            }

            return codeFilesTexts;
        }

        /// <summary>
        /// The library is looked for next to the executing assembly. Only the first
        /// MiniCSharpLibrary subclass found is used. Any failure is reported as
        /// LibraryFileCouldNotBeLoaded, not thrown.
        /// </summary>
        private void LoadLibrary()
        {
            string libraryFile = null;
            try
            {
                // This local shadows the field and is null in the error message if building the
                // path itself fails.
                libraryFile = Path.Combine(Path.GetDirectoryName(
                    Assembly.GetExecutingAssembly().Location), this.libraryFile);

                Assembly libraryAssembly = System.Reflection.Assembly.LoadFile(libraryFile);

                foreach (Type t in libraryAssembly.GetTypes())
                {
                    if (t.IsSubclassOf(typeof(MiniCSharpLibrary)))
                    {
                        libraryObject = (MiniCSharpLibrary) Activator.CreateInstance(t);
                        libraryObject.Open();
                        TypeDeclarationNode[] types = libraryObject.Types;
                        foreach (TypeDeclarationNode item in types)
                        {
                            // Library types enter the same type table as user types before any
                            // semantic analysis.
                            typeTable.Insert(item);
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                AddError(CompilerErrorCode.LibraryFileCouldNotBeLoaded, libraryFile);
            }
        }

        /// <summary>
        /// Serializes every type in the type table, library types included, as one
        /// TypeDeclarationNode array in BinaryFormatter format. The stream is rewound before the
        /// bytes are copied out.
        /// </summary>
        public byte[] GetSerializedCode()
        {
            List<TypeDeclarationNode> types = new List<TypeDeclarationNode>();
            foreach (TypeDeclarationNode type in TypeTable)
            {
                types.Add(type);
            }

            TypeDeclarationNode[] allTypes = types.ToArray();

            // stream serialized
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();

            formatter.Serialize(stream, allTypes);

            // create byte array to return
            stream.Position = 0;
            byte[] bufferRes = new byte[stream.Length];
            stream.Read(bufferRes, 0, (int) stream.Length);

            return bufferRes;
        }
    }


    /// <summary>
    /// Name becomes the error list's current file name while Text is scanned and parsed.
    /// </summary>
    public class CodeFile
    {
        public readonly TextReader Text;
        public readonly string Name;

        public CodeFile(string name, TextReader text)
        {
            this.Text = text;
            this.Name = name;
        }
    }

    /// <summary>
    /// Subclasses supply a stream holding a BinaryFormatter-serialized TypeDeclarationNode array.
    /// Open deserializes it once, and Types opens on first access.
    /// </summary>
    public abstract class MiniCSharpLibrary
    {
        private bool opened;
        private TypeDeclarationNode[] types;

        public abstract Stream GetSerializedContentStream();

        internal TypeDeclarationNode[] Types
        {
            get
            {
                if (!opened)
                {
                    Open();
                }
                return types;
            }
        }

        public void Open()
        {
            if (opened) return;

            Stream theStream = GetSerializedContentStream();

            // Setting Position requires a seekable stream and reads from its start whatever was
            // written before.
            theStream.Position = 0;
            BinaryFormatter formatter = new BinaryFormatter();

            types = (TypeDeclarationNode[]) formatter.Deserialize(theStream);

            opened = true;
        }
    }
}
