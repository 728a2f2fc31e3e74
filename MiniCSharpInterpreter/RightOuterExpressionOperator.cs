/*
 * Holds the two operators Is and As, with Is as zero.
 */
namespace MiniCSharpInterpreter
{
    internal enum RightOuterExpressionOperator
    {
        Is,
        As
    }
}
