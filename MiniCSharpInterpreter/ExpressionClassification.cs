/*
 * Six classifications an expression can take; Type is value zero and thus the default.
 */
using System;

namespace MiniCSharpInterpreter
{
    internal enum ExpressionClassification
    {
        Type,
        MethodGroup,
        Value,
        Variable,
        PropertyAccess,
        ElementAccess
    }
}
