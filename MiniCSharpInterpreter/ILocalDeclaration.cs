/*
 * Lets a local declaration expose a readable and writable definite-assignment state.
 */
namespace MiniCSharpInterpreter
{
    internal interface ILocalDeclaration
    {
        DefiniteAssignmentState DefiniteAssignmentState { get; set; }
    }
}
