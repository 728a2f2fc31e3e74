/*
 * Lists the instruction opcodes as a serializable enum whose values are implicit and counted from
 * zero in declared order: LoadConstant is 0, Add is 21, and Unbox, the 53rd member, is 52. Because
 * the values are positional, inserting or reordering a member shifts every later code, which
 * changes the meaning of any numeric codes already stored.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    internal enum InstructionCode
    {
        LoadConstant,
        LoadLocal,
        LoadLocalAddress,
        LoadArgument,
        LoadArgumentAddress,
        LoadField,
        LoadFieldAddress,
        LoadStaticField,
        LoadStaticFieldAddress,
        LoadElement,
        LoadElementAddress,
        LoadFromAddress,
        LoadString,
        LoadNull,
        Pop,
        StoreLocal,
        StoreArgument,
        StoreField,
        StoreStaticField,
        StoreElement,
        StoreToAddress,
        Add,
        Subtract,
        Multiply,
        Devide,
        Remainder,
        ShiftLeft,
        ShiftRight,
        Not,
        And,
        Or,
        Xor,
        Negate,
        Equal,
        LessThan,
        GreaterThan,
        LessOrEqualThan,
        GreaterOrEqualThan,
        IsInstance,
        CastClass,
        Branch,
        BranchIfZeroOrNull,
        BranchIfNotZeroOrNull,
        NewObject,
        NewArray,
        Call,
        CallVirtual,
        Return,
        Custom,
        Duplicate,
        Convert,
        Box,
        Unbox,
    }
}
