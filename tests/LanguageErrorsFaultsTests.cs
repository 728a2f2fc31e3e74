/*
 * Checks the compiler's diagnostics and the interpreter's run-time faults in process through Mcs.
 * Mcs.Errors returns each diagnostic as file(line,col): error or warning MCSnnnn: text, in report
 * order. Each test compares the whole array, so a missing, extra or reordered message fails.
 * Mcs.Run also returns the program's output, which shows that warnings alone still let the program
 * run.
 */
using Xunit;

namespace MiniCSharp.Tests
{
    /// <summary>
    /// L5 analysis errors and warnings with file, line and column, and L6 run-time faults. The
    /// compiler stops after the stage (members, types, executable code) that found errors, so each
    /// error file holds errors of one stage.
    /// </summary>
    public class LanguageErrorsFaultsTests
    {
        [Fact]
        public void NamesAndTypesErrorsAreAllReported()
        {
            // All eight errors come from one file, so this stage reports every error it finds
            // rather than stopping at the first. The column is part of each expected string.
            Assert.Equal(new[]
            {
                "ErrorsNames.mcs(11,17): error MCS0034: The name 'missing' does not exist in the class 'ErrorsNames'",
                "ErrorsNames.mcs(12,16): error MCS0020: Cannot implicitly convert type 'int' to type 'string'",
                "ErrorsNames.mcs(13,17): error MCS0042: No overload for 'Twice' applicable on specified arguments",
                "ErrorsNames.mcs(14,9): error MCS0035: An object reference is required for nonstatic field, method or property 'ErrorsNames.field'",
                "ErrorsNames.mcs(15,23): error MCS0055: Cannot create instance of abstract class 'Shape'",
                "ErrorsNames.mcs(17,17): error MCS0043: Static member 'ErrorsNames.Twice(int)' cannot be accessed with an instance reference",
                "ErrorsNames.mcs(18,9): error MCS0015: The type name 'Unknown' could not found",
                "ErrorsNames.mcs(19,18): error MCS0024: Operator '+' cannot be applied to operands of type 'int' and 'bool'",
            }, Mcs.Errors("ErrorsNames.mcs"));
        }

        /// <summary>
        /// A property's name is a member name too; a property without modifier is private, so the
        /// class's own code reaches it (Warnings.mcs).
        /// </summary>
        [Fact]
        public void DuplicateAndBadMemberErrors()
        {
            Assert.Equal(new[]
            {
                "ErrorsMembers.mcs(4,12): error MCS0017: The type 'ErrorsMembers' already contains a definition for 'size'",
                "ErrorsMembers.mcs(6,5): error MCS0025: Type 'ErrorsMembers' already defines a member called 'Run' with the same parameters types",
                "ErrorsMembers.mcs(7,5): error MCS0017: The type 'ErrorsMembers' already contains a definition for 'Run'",
                "ErrorsMembers.mcs(8,5): error MCS0069: 'ErrorsMembers.Hidden()': virtual or abstract members cannot be private",
                "ErrorsMembers.mcs(9,5): error MCS0026: 'ErrorsMembers.ErrorsMembers(int)': a static constructor must be parameterless",
                "ErrorsMembers.mcs(10,9): error MCS0028: 'ErrorsMembers':  member names cannot be the same as their contining type",
                "ErrorsMembers.mcs(14,5): error MCS0025: Type 'ErrorsMembers' already defines a member called 'Tell' with the same parameters types",
            }, Mcs.Errors("ErrorsMembers.mcs"));
            // A second file gets its own compile, so its modifier errors are checked apart from
            // those of ErrorsMembers.mcs.
            Assert.Equal(new[]
            {
                "ErrorsModifiers.mcs(3,23): error MCS0018: Duplicite 'public' modifier",
                "ErrorsModifiers.mcs(4,19): error MCS0018: Duplicite 'static' modifier",
            }, Mcs.Errors("ErrorsModifiers.mcs"));
        }

        [Fact]
        public void OverrideAndAbstractErrors()
        {
            // Two errors share position (14,1), both about class Circle: an abstract member in a
            // nonabstract class, and an inherited abstract member left unimplemented. Both are
            // reported, in this order.
            Assert.Equal(new[]
            {
                "ErrorsOverrides.mcs(10,5): error MCS0086: 'Square.Sides()': cannot override inherited member 'Shape.Sides()' because it is not marked virtual, abstract, or override",
                "ErrorsOverrides.mcs(11,5): error MCS0088: 'Square.Name()': cannot change return type when overriding inherited member 'Shape.Name()'",
                "ErrorsOverrides.mcs(12,5): error MCS0085: 'Square.Draw()': no suitable member found to override",
                "ErrorsOverrides.mcs(14,1): error MCS0070: 'Circle.Roll()': is abstract but it is contained in nonabstract class 'Circle'",
                "ErrorsOverrides.mcs(14,1): error MCS0091: 'Circle' does not implement inherited abstract member 'Shape.Area()'",
            }, Mcs.Errors("ErrorsOverrides.mcs"));
        }

        /// <summary>
        /// Constructor initializers (an erroneous one used to reach code generation: internal
        /// compiler error), return, definite assignment (also through &amp;&amp;, || and ?:),
        /// break, duplicate case labels, a condition that is not bool, and constants of type object
        /// initialized with a string.
        /// </summary>
        [Fact]
        public void FlowErrors()
        {
            Assert.Equal(new[]
            {
                "ErrorsFlow.mcs(7,5): error MCS0042: No overload for 'Base' applicable on specified arguments",
                "ErrorsFlow.mcs(8,30): error MCS0096: Constructor 'Derived.Derived(string)' cannot call itself",
                "ErrorsFlow.mcs(13,5): error MCS0068: 'ErrorsFlow.Sign(int)': Not all code paths return a value",
                "ErrorsFlow.mcs(17,21): error MCS0066: The out parameter 'r' must be assigned before control leaves current method",
                "ErrorsFlow.mcs(21,17): error MCS0062: Use of unassigned local variable 'a'",
                "ErrorsFlow.mcs(22,20): error MCS0063: No enclosing loop out of which to break or continue",
                "ErrorsFlow.mcs(23,9): error MCS0059: The label 'case 1:' already occurs in this switch statement",
                "ErrorsFlow.mcs(24,9): error MCS0064: Since 'ErrorsFlow.Main(string[])' returns void, a return keyword must not be followed by an object expression",
                "ErrorsFlow.mcs(29,35): error MCS0062: Use of unassigned local variable 'x'",
                "ErrorsFlow.mcs(30,38): error MCS0062: Use of unassigned local variable 'y'",
                "ErrorsFlow.mcs(32,24): error MCS0062: Use of unassigned local variable 'z'",
                "ErrorsFlow.mcs(33,16): error MCS0020: Cannot implicitly convert type 'int' to type 'bool'",
                "ErrorsFlow.mcs(34,22): error MCS0095: The expression being assigned to 'word' must be constant",
                "ErrorsFlow.mcs(34,22): warning MCS1002: The variable 'word' is assigned but its value is never used",
                "ErrorsFlow.mcs(36,25): error MCS0095: The expression being assigned to 'ErrorsFlow.text' must be constant",
            }, Mcs.Errors("ErrorsFlow.mcs"));
        }

        [Fact]
        public void WarningsDoNotStopTheRun()
        {
            string[] errors;
            // Mcs.Run is used instead of Mcs.Output because Output asserts an empty error list,
            // and this file has five warnings. The output BA2 shows the program still ran.
            Assert.Equal("BA2\n", Mcs.Run(new[] { "Warnings.mcs" }, null, out errors));
            // MCS1001 is reported both for a method hiding a method and for a property hiding a
            // method, Size against Size().
            Assert.Equal(new[]
            {
                "Warnings.mcs(2,15): warning MCS1001: 'B.Who()' hides inherited member 'A.Who()'. Rename it or override",
                "Warnings.mcs(2,62): warning MCS1001: 'B.Size' hides inherited member 'A.Size()'. Rename it or override",
                "Warnings.mcs(5,39): warning MCS1005: Unreachable code detected",
                "Warnings.mcs(8,13): warning MCS1003: The variable 'declared' is declared but never used",
                "Warnings.mcs(9,13): warning MCS1002: The variable 'assigned' is assigned but its value is never used",
            }, errors);
        }

        [Fact]
        public void ProgramNeedsExactlyOneEntryPoint()
        {
            // An entry-point error has no file and sits at position (0,0), so the formatted line
            // starts with an empty file part.
            Assert.Equal(new[] { "(0,0): error MCS0093: Program has no entry point defined" }, Mcs.Errors("Greeter.mcs"));
            string[] errors;
            // Together the three files define more than one Main. Only the last entry is checked,
            // so whatever the files report before it does not matter here.
            Mcs.Run(new[] { "GreetMain.mcs", "Greeter.mcs", "Warnings.mcs" }, null, out errors);
            Assert.Equal("(0,0): error MCS0092: Program has more than one entry point defined", errors[errors.Length - 1]);
        }

        /// <summary>
        /// Each fault name is fed as one input line. Index and char faults both give
        /// IndexOutOfRange, and div and mod both give DivisionByZero.
        /// </summary>
        [Theory]
        [InlineData("null", "NullReference': Object reference not set to an instance of an object")]
        [InlineData("index", "IndexOutOfRange': Index is outside the bounds of array")]
        [InlineData("char", "IndexOutOfRange': Index is outside the bounds of array")]
        [InlineData("div", "DivisionByZero': Attemt to devide by zero")]
        [InlineData("mod", "DivisionByZero': Attemt to devide by zero")]
        [InlineData("cast", "InvalidCastOperation': Cannot cast instance of type 'Animal' to type 'Dog'")]
        [InlineData("unbox", "InvalidCastOperation': Cannot cast instance of type 'string' to type 'int'")]
        public void RunTimeFaultEndsTheRun(string fault, string message)
        {
            // Mcs.Run sends standard error to the same writer as standard output, so the fault
            // appears in the output string right after start. Nothing follows it because the fault
            // ends the run.
            Assert.Equal("start\nException '" + message + "\n", Mcs.Output("Faults.mcs", fault + "\n"));
        }
    }
}
