/*
 * Attribute for methods that stores a name given at construction in a read-only public field.
 */
using System;

namespace MiniCSharpInterpreter
{

    [AttributeUsage(AttributeTargets.Method)]
    public class CustomInstructionInterpretationAttribute : Attribute
    {
        public readonly string Name;

        public CustomInstructionInterpretationAttribute(string name)
        {
            this.Name = name;
        }
    }
}
