/*
 * Exposes a name and a FormalParameterNode list; one Name property can also satisfy
 * INamedDeclaration.
 */
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
    internal interface IOverloadable
    {
        List<FormalParameterNode> FormalParameters { get; }
        string Name { get; }
    }
}
