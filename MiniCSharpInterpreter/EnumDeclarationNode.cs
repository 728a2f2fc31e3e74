/*
 * Declares an enum as a value type whose base type reference is "Enum", with its members taken
 * from a parsed list. Member analysis links each member to the one before it. CheckEnumMemberName
 * keeps a name table, so each repeated member name is reported as a duplicate.
 */
using MiniCSharpInterpreter;


namespace MiniCSharpInterpreter
{
    using System;
    using System.Collections;


    /// <summary>
    /// Enum Declaration node
    /// </summary>
    [Serializable]
    internal class EnumDeclarationNode : TypeDeclarationNode
    {
        /// <summary>
        /// Maps each accepted member name to its member node. Only CheckEnumMemberName fills it.
        /// </summary>
        private Hashtable memberNames;

        /// <summary>
        /// EnumDeclarationNode
        /// </summary>
        /// <param name="name"></param>
        /// <param name="items"></param>
        public EnumDeclarationNode(string name, ProgramNode items)
            : base(name, DeclarationType.Type, new TypeReferenceNode("Enum"))
        {
            memberNames = new Hashtable();

            // The items node must be a list that holds only EnumMemberNode entries, or the cast in
            // the loop throws.
            foreach (EnumMemberNode n in (ListNode)items)
            {
                MemberDeclarations.Add(n);
                n.TypeDeclaration = this;
            }
        }

        #region Properties

        public override bool IsReferenceType
        {
            get { return false; }
        }

        public override bool IsValueType
        {
            get { return true; }
        }

        public override bool IsArray
        {
            get { return false; }
        }
        #endregion              

        #region Analysis

        public override void AnalyzeMembersDeclaration()
        {
            base.AnalyzeMembersDeclaration();

            // A member that follows an erroneous one gets a null PreviousMember, so the chain
            // restarts there. For members A, B (erroneous), C the links are A→null, B→A, C→null.
            EnumMemberNode prev = null;
            foreach (EnumMemberNode n in MemberDeclarations)
            {
                n.PreviousMember = prev;
                if (!n.Erroneous)
                {
                    prev = n;
                }
                else
                    prev = null;
            }
        }

        public override void AnalyzeDeclaration()
        {
            base.AnalyzeDeclaration();

            // Array.Clone gives this enum its own shallow copy of the base type's table, so
            // replacing a slot here does not change the base type's array.
            if (BaseType != null && BaseType.TypeDeclaration.VirtualFunctionMemberTable != null)
                virtualFunctionMemberTable = (VirtualFunctionMemberNode[])BaseType.TypeDeclaration.VirtualFunctionMemberTable.Clone();
        }

        public override void AnalyzeExecutableCode()
        {
            // Analyze fields
            base.AnalyzeExecutableCode();
        }

        public bool CheckEnumMemberName(EnumMemberNode member)
        {
            // Hashtable's indexer yields null for a missing key, so a non-null entry means the
            // name was already accepted. The duplicate is rejected before Add, which would throw
            // on an existing key.
            if (memberNames[member.Name] != null)
            {
                AddError(member.Position, CompilerErrorCode.TheTypeAlreadyContainsSameDefinition, this, member.Name);
                return false;
            }
            memberNames.Add(member.Name, member);
            return true;
        }

        #endregion
    }
}
