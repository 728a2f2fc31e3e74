namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A node which represents a type modifier used in a class declaration.
	/// </summary>
	internal class ClassModifierNode : ProgramNode
	{
		/// <summary>
		/// Holds a single class modifier wrapped as a node for the parse list.
		/// </summary>
		public readonly ClassModifier ClassModifier;

		public ClassModifierNode(ClassModifier classModifier)
		{
			this.ClassModifier = classModifier;
		}
	}
}
