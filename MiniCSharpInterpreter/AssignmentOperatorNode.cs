namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents an assignment operator in an assignment expression.
	/// </summary>
	internal class AssignmentOperatorNode : ProgramNode
	{
		//Constructor.
		public AssignmentOperatorNode(AssignmentOperator op)
		{
			// Wraps the assignment operator kind for the parse tree.
			this.Operator = op;
		}

		//Constants.
		public readonly AssignmentOperator Operator;

	}
}
