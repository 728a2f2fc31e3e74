/*
 * Member modifiers numbered 0 to 8 without Flags, so one value names one modifier.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    internal enum TypeMemberModifier
    {
        None,
        Public,
        Protected,
        Private,
        Static,
        ReadOnly,
        Virtual,
        Override,
        Abstract
    }
}
