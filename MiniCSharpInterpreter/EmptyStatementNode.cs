/*
 * An empty statement emits no code and passes reachability straight through: its end point is
 * reachable exactly when the statement itself is.
 */
namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents an empty statement.
	/// </summary>
	internal class EmptyStatementNode : StatementNode
	{
		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember,
			SymbolTable containingDeclarationSpace, IterationStatementNode iterationStatement,
			BreakableStatementNode breakableStatement)
		{
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement,
				breakableStatement);
			endPointReachable = reachable;
		}

		public override void GenerateInstructions(InstructionSequence instructions)
		{
			//Does nothing.
		}

	}
}
