/*
 * Public error codes starting at 1; later members count up from there, so NullReference is 2 and
 * MCS0010 is 10.
 */
namespace MiniCSharpInterpreter
{
    public enum InterpretationExceptionCode
    {
        InvalidCastOperation = 1,
        NullReference,
        IndexOutOfRange,
        DivisionByZero,
        ArrayTypeMismatch,
        InvalidFormatString,
        DimesionLengthCannotBeNegative,
        InvalidArgument,
        MCS0009,
        MCS0010
    }
}
