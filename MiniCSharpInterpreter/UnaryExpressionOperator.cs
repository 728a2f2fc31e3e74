/*
 * Six unary operators, from UnaryPlus and UnaryMinus to BitwiseComplement.
 */
namespace MiniCSharpInterpreter
{
    internal enum UnaryExpressionOperator
    {
        UnaryPlus,
        UnaryMinus,
        Increment,
        Decrement,
        Not,
        BitwiseComplement
    }
}
