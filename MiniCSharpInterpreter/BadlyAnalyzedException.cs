/*
 * Exception that SwitchStatementNode throws when code generation contradicts its prior analysis.
 */
using System;

namespace MiniCSharpInterpreter
{
    class BadlyAnalyzedException : Exception
    {
        public BadlyAnalyzedException()
            : base()
        {
        }

        public BadlyAnalyzedException(string message)
            : base(message)
        {
        }
    }
}
