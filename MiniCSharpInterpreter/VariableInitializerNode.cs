namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A node that represents a variable initializer in a variable declarator.
	/// </summary>
	internal class VariableInitializerNode
	{
		//Constructors.
		public VariableInitializerNode(ExpressionNode expression)
		{
			this.expression = expression;
		}

		/// <summary>
		/// An array initializer leaves Expression null; the expression constructor leaves
		/// ArrayInitializer null, so only one of the two is set.
		/// </summary>
		public VariableInitializerNode(ListNode list)
		{
			arrayInitializer = list;
		}

		private ExpressionNode expression;
		private ListNode arrayInitializer;

		public ExpressionNode Expression
		{
			get
			{
				return expression;
			}
		}

		public ListNode ArrayInitializer
		{
			get
			{
				return arrayInitializer;
			}
		}
	}
}
