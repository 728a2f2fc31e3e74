/*
 * Separates Continue from Break jump statements; Continue is zero, the default.
 */
namespace MiniCSharpInterpreter
{
    internal enum SimpleJumpStatementType
    {
        Continue,
        Break
    }
}
