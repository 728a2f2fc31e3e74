/*
 * Distinguishes the two constructor initializer targets, This and Base.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    internal enum ConstructorInitializerType
    {
        This,
        Base
    }
}
