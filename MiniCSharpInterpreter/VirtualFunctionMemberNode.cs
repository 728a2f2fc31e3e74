using System;

namespace MiniCSharpInterpreter
{
    /// <summary>
    /// A function member that occupies a slot in its type's virtual member table.
    /// </summary>
    [Serializable]
    class VirtualFunctionMemberNode : FunctionMemberNode
    {
        private int virtualFunctionMemberTableIndex = -1;

        public VirtualFunctionMemberNode(string name, TypeReferenceNode type, DeclarationType declarationType)
            : base(name, type, declarationType) { }

        /// <summary>
        /// Slot in the virtual member table used to find the override at call time; -1 for a
        /// member that has none.
        /// </summary>
        public int VirtualMemberTableIndex
        {
            get { return virtualFunctionMemberTableIndex; }
            set { virtualFunctionMemberTableIndex = value; }
        }
    }
}
