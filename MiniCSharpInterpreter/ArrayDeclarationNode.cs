/*
 * Describes an array type such as a two-dimensional int array. The node derives its display name
 * from the element type and rank, reports itself as a reference type, and after normal declaration
 * analysis takes a copy of its base type's virtual function table.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable]
    class ArrayDeclarationNode : TypeDeclarationNode
    {

        int rank;
        public int Rank
        {
            get { return rank; }
        }

        TypeReferenceNode elementType;

        public TypeReferenceNode ElementType
        {
            get { return elementType; }
        }

        /// <summary>
        /// String.Join over rank null entries yields rank-1 commas, so rank 2 with element "int"
        /// gives the name "int[,]". The base type is always a reference to "Array".
        /// </summary>
        public ArrayDeclarationNode(TypeReferenceNode elementType, int rank) : 
            base(elementType.Name + "[" + String.Join(",",new string[rank]) + "]", 
                DeclarationType.Type, new TypeReferenceNode("Array"))
        {
            this.rank = rank;
            this.elementType = elementType;
        }


        public override bool IsReferenceType
        {
            get { return true; }
        }

        public override bool IsValueType
        {
            get { return false; }
        }


        public override bool IsArray
        {
            get { return true; }
        }

        public override void AnalyzeDeclaration()
        {
            base.AnalyzeDeclaration();
            if (BaseType != null && BaseType.TypeDeclaration.VirtualFunctionMemberTable != null)
            {
                // Array.Clone makes a shallow copy, so this type gets its own table array while
                // sharing the member entries with the base type.
                virtualFunctionMemberTable = (VirtualFunctionMemberNode[])(BaseType.TypeDeclaration.VirtualFunctionMemberTable.Clone());
            }

        }


    }
}
