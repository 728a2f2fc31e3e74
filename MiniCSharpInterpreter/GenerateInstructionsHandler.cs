/*
 * Delegate with no return value that receives the InstructionSequence to work on.
 */
namespace MiniCSharpInterpreter
{
    internal delegate void GenerateInstructionsHandler(InstructionSequence instructions);
}
