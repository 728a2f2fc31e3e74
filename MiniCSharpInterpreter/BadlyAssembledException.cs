/*
 * Exception type offering only a parameterless constructor and one that takes a message.
 */
using System;

namespace MiniCSharpInterpreter
{
    class BadlyAssembledException : Exception
    {
        public BadlyAssembledException() { }

        public BadlyAssembledException(string message) : base(message) { }
    }
}
