/*
 * Delegate mapping one LiteralNode operand to a LiteralNode result.
 */
namespace MiniCSharpInterpreter
{
    internal delegate LiteralNode UnaryOperatorCompileTimeImplementation(LiteralNode param);
}
