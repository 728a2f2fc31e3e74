/*
 * Distinguishes Get and Set property accessors; Get is zero, the default.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    internal enum PropertyAccessorType
    {
        Get,
        Set
    }
}
