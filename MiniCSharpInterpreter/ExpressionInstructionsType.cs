/*
 * A Flags enum of powers of two, so kinds combine bitwise: LoadValue | StoreValue is 6.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Flags()]
    internal enum ExpressionInstructionsType
    {
        Basic = 1,
        LoadValue = 2,
        StoreValue = 4,
        LoadAddress = 8
    }
}
