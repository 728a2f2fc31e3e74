/*
 * Gives a declaration a read-only name together with its DeclarationType kind.
 */
namespace MiniCSharpInterpreter
{
    internal interface INamedDeclaration
    {
        string Name { get; }
        DeclarationType DeclarationType { get; }
    }
}
