/*
 * Tags a declaration's kind, read through INamedDeclaration beside Name, covering types, members,
 * locals and parameters.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    internal enum DeclarationType
    {
        Type,
        EnumMember,
        Constructor,
        Constant,
        Field,
        Property,
        PropertyAccessor,
        Method,
        MethodGroup,
        LocalVariable,
        LocalConstant,
        FormalParameter
    }
}
