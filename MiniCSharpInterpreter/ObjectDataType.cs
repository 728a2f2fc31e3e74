/*
 * Kinds of object data with implicit values from zero: StackPointer is 0, Int32 is 9, Decimal is
 * 13.
 */
using System;

namespace MiniCSharpInterpreter
{
    internal enum ObjectDataType
    {
        StackPointer,
        FieldPointer,
        ElementPointer,
        Class,
        ValueType,
        Array,
        String,
        Int8,
        Int16,
        Int32,
        Int64,
        Float32,
        Float64,
        Decimal
    }
}
