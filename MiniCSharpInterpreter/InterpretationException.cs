/*
 * Runtime error carrying a code and format arguments. Message is rebuilt on every access by
 * formatting the code's message template with those arguments.
 */
using System;

namespace MiniCSharpInterpreter
{
    public class InterpretationException : Exception
    {
        private InterpretationExceptionCode code;
        private object[] args;

        public InterpretationException(InterpretationExceptionCode code, params object[] args)
        {
            this.code = code;
            this.args = args;
        }

        public InterpretationExceptionCode Code { get { return code; } }

        public override string Message
        {
            get
            {
                // string.Format throws a FormatException if the template refers to more arguments
                // than were supplied.
                return string.Format(InterpretationExceptionMessages.GetMessage(code), args);
            }
        }

    }
}
