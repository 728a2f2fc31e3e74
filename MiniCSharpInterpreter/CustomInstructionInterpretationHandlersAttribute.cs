/*
 * Attribute for classes that carries no data and has only a parameterless constructor.
 */
using System;

namespace MiniCSharpInterpreter
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomInstructionInterpretationHandlersAttribute : Attribute
    {
        public CustomInstructionInterpretationHandlersAttribute() { }
    }
}
