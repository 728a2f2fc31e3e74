namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A node which represents a parameter modifier used in a formal parameter.
	/// </summary>
	internal class ParameterModifierNode : ProgramNode
	{
		//Constructor.
		public ParameterModifierNode(ParameterModifier modifier)
		{
			// Wraps a single parameter modifier so the parser can place it in the parse tree.
			Modifier = modifier;
		}

		//Constants.
		public readonly ParameterModifier Modifier;
	}
}
