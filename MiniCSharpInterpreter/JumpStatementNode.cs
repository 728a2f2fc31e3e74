/*
 * Analyzes and emits break and continue. A break needs an enclosing breakable statement and a
 * continue needs an enclosing loop; otherwise an error is reported. When the jump is reachable,
 * the current assignment state is recorded at its target: the end point of the breakable statement
 * for break, or the end point of the loop body for continue. Code generation branches to the
 * BreakLabel or ContinueLabel that the enclosing loop set on the instruction sequence.
 */
using System;

namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents a jump statement.
	/// </summary>
	internal class JumpStatementNode : StatementNode
	{
		//Constructor.
		public JumpStatementNode(SimpleJumpStatementType type)
		{
			this.type = type;
		}

		private SimpleJumpStatementType type;
		//Statement containing this one.
		private StatementNode containingStatement;
		
		public SimpleJumpStatementType Type
		{
			get
			{
				return type;
			}
		}

		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember,
			SymbolTable containingDeclarationSpace, IterationStatementNode iterationStatement,
			BreakableStatementNode breakableStatement)
		{
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement,
				breakableStatement);
			switch (type)
			{
				case SimpleJumpStatementType.Break:
					if (breakableStatement == null)
					{
						AddError(CompilerErrorCode.NoEnclosingLoopOutOfWhichToBreakOrContinue);
					}
					else
					{
						if (reachable)
						{
							breakableStatement.AddUnassignedVariablesAtEndPoint(
								containingMember.LocalDeclarations);
							// Tells the target that a break exists, which a do-while loop uses to
							// keep its end point reachable even with a constant true condition.
							breakableStatement.SetBreakUsed();
						}
					}
					containingStatement = breakableStatement;
					break;

				case SimpleJumpStatementType.Continue:
					if (iterationStatement == null)
					{
						AddError(CompilerErrorCode.NoEnclosingLoopOutOfWhichToBreakOrContinue);
					}
					else
					{
						if (reachable)
						{
							iterationStatement.Statement.AddUnassignedVariablesAtEndPoint(
								containingMember.LocalDeclarations);
						}
					}
					containingStatement = iterationStatement;
					break;
			}
			// Control never continues past a jump, so a following statement in the same block is
			// unreachable.
			endPointReachable = false;
		}

		public override void GenerateInstructions(InstructionSequence instructions)
		{
			if (Reachable)
			{
				switch (type)
				{
					case SimpleJumpStatementType.Break:
						instructions.Add(InstructionCode.Branch, instructions.BreakLabel);
						break;
					case SimpleJumpStatementType.Continue:
						instructions.Add(InstructionCode.Branch, instructions.ContinueLabel);
						break;
				}
			}
		}

	}
}
