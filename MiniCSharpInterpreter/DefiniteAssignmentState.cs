/*
 * Holds definite-assignment states, which ILocalDeclaration stores and lets callers update through
 * its setter.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    internal enum DefiniteAssignmentState
    {
        Assigned,
        NotAssigned,
        AssignedAfterTrue,
        AssignedAfterFalse
    }
}
