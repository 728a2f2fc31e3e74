/*
 * Parameter passing modifiers: None is the zero default, plus Ref and Out.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    internal enum ParameterModifier
    {
        None,
        Ref,
        Out
    }
}
