/*
 * Analyzes and emits a do-while loop. The body is analyzed first, with this node as both the
 * enclosing loop and the break target, and then the condition, which must convert implicitly to
 * bool. Definite assignment is tracked through the containing member's local declarations. Code
 * generation lays out the body, a continue label, the condition with a backward branch, and then
 * the break label, restoring the outer loop labels afterwards.
 */
using System;

namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents an iteration statement in which test expression is evaluated at the
	/// end of each iteration.
	/// </summary>
	internal class DoWhileStatementNode : IterationStatementNode
	{
		//Constructor.
		public DoWhileStatementNode(ProgramNode condition, ProgramNode statement)
		{
			this.condition = (ExpressionNode)condition;
			this.statement = (StatementNode)statement;
		}

		private ExpressionNode condition;
		//A boolean that determines whether a break statement is used
		//enclosed in this statement.
		private bool breakUsed;

		public ExpressionNode Condition
		{
			get
			{
				return condition;
			}
		}

		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember,
			SymbolTable containingDeclarationSpace, IterationStatementNode iterationStatement,
			BreakableStatementNode breakableStatement)
		{
			// Reset before the body is analyzed, because break statements inside it call
			// SetBreakUsed on this node during that analysis.
			breakUsed = false;
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace,
				iterationStatement, breakableStatement);
			statement.Reachable = reachable;
			// A body that is not a block is reported here as unreachable.
			if (!statement.Reachable && !(statement is BlockStatementNode))
			{
				AddError(statement.Position, CompilerErrorCode.UnreachableCodeDetected);
			}
			statement.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, this, this);
			if (statement.Erroneous)
			{
				erroneous = true;
			}
			// An unreachable end point imposes no assignment requirement, so when the body cannot
			// complete, e.g. it always returns, every local counts as assigned there.
			if (!statement.EndPointReachable)
			{
				//Variables are definitely assigned in this end point.
				foreach (ILocalDeclaration local in containingMember.LocalDeclarations)
				{
					local.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
				}
			}
			condition.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
			if (condition.Erroneous)
			{
				erroneous = true;
			}
			// Only a condition that is the constant true sets this; a false or non-constant
			// condition leaves the loop able to exit normally.
			bool constant = false;
			if (!condition.Erroneous)
			{
				switch (condition.Classification)
				{
					case ExpressionClassification.MethodGroup:
						// A bare method name such as 'while (M)' is reported as a method
						// referenced without parentheses.
						NameAccessNode methodAccess = (NameAccessNode)condition;
						AddError(condition.Position, CompilerErrorCode.MethodReferencedWithoutParentheses,
							methodAccess.Declaration);
						break;
					case ExpressionClassification.Type:
						AddError(condition.Position, CompilerErrorCode.NameDenotesSomethingWhereSomethingElseWasExpected,
							((SimpleNameExpressionNode)condition).Name, "class", "variable");
						break;
					default:
						TypeDeclarationNode boolType =
							MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("bool");
						if (Conversions.CanImplicitlyConvert(condition, boolType) == ConversionType.NotPossible)
						{
							AddError(condition.Position, CompilerErrorCode.CannotImplicitlyConvertTypes,
								condition.Type.TypeDeclaration, boolType);
						}
						else
						{
							constant = (condition.ConstantValue is BoolLiteralNode) &&
								((BoolLiteralNode)condition.ConstantValue).Value;
						}
						break;
				}
			}
			//Variables assigned after false are assigned in this statement.
			foreach (ILocalDeclaration local in containingMember.LocalDeclarations)
			{
				// The loop exits normally only when the condition is false, so locals assigned on
				// that outcome are assigned at the exit.
				if (local.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterFalse)
				{
					local.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
				}
			}
			// Records the state at the normal exit alongside any states recorded by break
			// statements, before CorrectVariablesAssignmentState runs.
			AddUnassignedVariablesAtEndPoint(containingMember.LocalDeclarations);
			CorrectVariablesAssignmentState();
			// E.g. 'do { } while (true);' with no break has an unreachable end point; adding a
			// break makes the end point reachable again.
			endPointReachable = breakUsed || (reachable && !constant);
		}

		public override void SetBreakUsed()
		{
			breakUsed = true;
		}

		public override void GenerateInstructions(InstructionSequence instructions)
		{
			if (Reachable)
			{
				// The outer labels are saved and restored at the end so that break and continue
				// outside this loop still target the enclosing loop.
				InstructionLabel oldBreak = instructions.BreakLabel;
				InstructionLabel oldContinue = instructions.ContinueLabel;
				//Mark statement beginning.
				InstructionLabel statementStart = instructions.CreateLabel();
				//Continue section.
				instructions.ContinueLabel = instructions.CreateLabel();
				//Break section.
				instructions.BreakLabel = instructions.CreateLabel();
				//Statement.
				instructions.PlaceLabel(statementStart);
				Statement.GenerateInstructions(instructions);
				//Continue.
				instructions.PlaceLabel(instructions.ContinueLabel);
				//Condition.
				Condition.GenerateInstructions(instructions,
					ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
				// Jumps back to the body while the condition is non-zero or non-null; falling
				// through leaves the loop.
				instructions.Add(InstructionCode.BranchIfNotZeroOrNull, statementStart);
				//Break.
				instructions.PlaceLabel(instructions.BreakLabel);
				instructions.BreakLabel = oldBreak;
				instructions.ContinueLabel = oldContinue;
			}
		}
	}
}
