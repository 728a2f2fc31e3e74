/*
 * Separates fixed parameters from a parameter array; FixedParameter is zero, the default.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    internal enum FormalParameterType
    {
        FixedParameter,
        ParameterArray
    }
}
