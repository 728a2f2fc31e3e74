/*
 * Enumerations for simple and compound assignment operators and for the modifiers a class
 * declaration may carry.
 */
using System;

namespace MiniCSharpInterpreter
{
    internal enum AssignmentOperator
    {
        Simple,
        Plus,
        Minus,
        Multiply,
        Devide,
        Remainder,
        And,
        Or,
        Xor,
        ShiftLeft,
        ShiftRight,
    }

    [Serializable]
    internal enum ClassModifier
    {
        None,
        Abstract,
    }
}
