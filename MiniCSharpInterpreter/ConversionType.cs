/*
 * Enumerates conversion kinds; NotPossible comes first, so it is the default zero value.
 */
namespace MiniCSharpInterpreter
{
    internal enum ConversionType
    {
        NotPossible,
        Identity,
        Numeric,
        Enumeration,
        Reference,
        ConstantExpression,
        Boxing,
        Unboxing
    }
}
