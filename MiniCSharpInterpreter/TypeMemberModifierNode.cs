namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A node which represents a member modifier used in a class member declaration.
	/// </summary>
	internal class TypeMemberModifierNode : ProgramNode
	{	
		//Constructor.
		public TypeMemberModifierNode(TypeMemberModifier classMemberModifier)
		{
			// Read by ClassMemberDeclarationNode.SetModifiers when it collects modifiers from the
			// list.
			this.TypeMemberModifier = classMemberModifier;
		}

		//Constants
		public readonly TypeMemberModifier TypeMemberModifier;
	}
}
