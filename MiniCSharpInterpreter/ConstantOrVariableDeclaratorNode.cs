namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A node that represents a constant or variable declarator in a
	/// constant or variable declaration.
	/// </summary>
	internal class ConstantOrVariableDeclaratorNode : ProgramNode
	{
		//Constructor.
		public ConstantOrVariableDeclaratorNode(string name, VariableInitializerNode val)
		{
			// The initializer may be null when the declarator has no initial value.
			this.name = name;
			initilizer = val;
		}

		private string name;
		private VariableInitializerNode initilizer;

		public string Name
		{
			get
			{
				return name;
			}
		}

		public VariableInitializerNode Initializer
		{
			get
			{
				return initilizer;
			}
		}
	}
}
