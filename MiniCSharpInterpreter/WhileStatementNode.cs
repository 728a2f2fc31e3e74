/*
 * Analyzes and generates a while loop. Analysis checks that the condition converts to bool and
 * notes whether it is the constant true or false. It then updates the definite-assignment states
 * of locals around the loop and analyzes the body, with this node as both the iteration target and
 * the break target. The constant flags decide body reachability and whether the loop's end point
 * can be reached. Code generation lays out the condition, exit branch, body and back branch
 * between two labels.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
	internal class WhileStatementNode : IterationStatementNode
	{
		private ExpressionNode condition;
		/// <summary>
		/// Reset at the start of each analysis and set through SetBreakUsed. A break makes the end
		/// point reachable even under a constant true condition.
		/// </summary>
		private bool breakUsed;

		public WhileStatementNode(ProgramNode condition, ProgramNode statement)
		{
			this.condition = (ExpressionNode)condition;
			this.statement = (StatementNode)statement;
		}

		public ExpressionNode Condition
		{
			get { return condition; }
		}

		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace, IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement)
		{
			breakUsed = false;
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);

			condition.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
			if (condition.Erroneous)
				erroneous = true;

			// beginCondValue is true only for a constant true condition, and endCondValue only for
			// a constant false one. Any non-constant condition, such as x > 0, leaves both false.
			bool beginCondValue = false;
			bool endCondValue = false;

			if (!condition.Erroneous)
			{
				switch (condition.Classification)
				{
					// A bare method name or a type name is reported instead of being tested for
					// conversion, and both flags stay false.
					case ExpressionClassification.MethodGroup:
						NameAccessNode nameAccessNode = (NameAccessNode)condition;
						AddError(condition.Position, CompilerErrorCode.MethodReferencedWithoutParentheses, nameAccessNode.Declaration);
						break;
					case ExpressionClassification.Type:
						AddError(condition.Position, CompilerErrorCode.NameDenotesSomethingWhereSomethingElseWasExpected, ((SimpleNameExpressionNode)condition).Name, "class", "variable");
						break;
					default:
						TypeDeclarationNode boolType  = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("bool");
						if (Conversions.CanImplicitlyConvert(condition, boolType) == ConversionType.NotPossible)
							AddError(condition.Position, CompilerErrorCode.CannotImplicitlyConvertTypes, condition.Type.TypeDeclaration, boolType);
						else
						{
							beginCondValue       = condition.ConstantValue is BoolLiteralNode && ((BoolLiteralNode) condition.ConstantValue).Value;
							endCondValue         = condition.ConstantValue is BoolLiteralNode && !((BoolLiteralNode) condition.ConstantValue).Value;
						}
						break;
				}
			}

			// Locals that the condition assigns on only one branch are split by state. The loop
			// exits on the false branch, so after-false variables count as assigned while the
			// end-point state is taken, then revert to not assigned. After-true variables are
			// assigned inside the body, which runs only when the condition held.
			List<ILocalDeclaration> assignedAfterTrueVariables  = new List<ILocalDeclaration>();
			List<ILocalDeclaration> assignedAfterFalseVariables = new List<ILocalDeclaration>();

			
			foreach (ILocalDeclaration localDeclaration in containingMember.LocalDeclarations)
				if (localDeclaration.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterTrue)
					assignedAfterTrueVariables.Add(localDeclaration);
				else if (localDeclaration.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterFalse)
					assignedAfterFalseVariables.Add(localDeclaration);

			foreach (ILocalDeclaration localDeclaration in assignedAfterFalseVariables)
				localDeclaration.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
			// With a constant true condition the loop can be left only by break, so no end-point
			// state is taken from the condition.
			if (!beginCondValue)
				AddUnassignedVariablesAtEndPoint(containingMember.LocalDeclarations);
			foreach (ILocalDeclaration localDeclaration in assignedAfterFalseVariables)
				localDeclaration.DefiniteAssignmentState = DefiniteAssignmentState.NotAssigned;
			foreach (ILocalDeclaration localDeclaration in assignedAfterTrueVariables)
				localDeclaration.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;


			statement.Reachable = reachable && !endCondValue;
			// Example: while (false) x++; reports the increment as unreachable.
			if (!statement.Reachable && !(statement is BlockStatementNode))
				AddError(statement.Position, CompilerErrorCode.UnreachableCodeDetected);
			statement.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, this, this);
			if (statement.Erroneous)
				erroneous = true;

			// Example: while (true) with no break gives false; any non-constant condition in
			// reachable code gives true.
			endPointReachable = breakUsed || (reachable && !beginCondValue);

			CorrectVariablesAssignmentState();
		}

		public override void SetBreakUsed()
		{
			breakUsed = true;
		}

		public override void GenerateInstructions(InstructionSequence instructions)
		{
			// Outer break and continue labels are saved and restored, so a nested loop leaves the
			// enclosing loop's targets intact. The layout is: continue label, condition, branch to
			// the break label when the value is zero or null, body, branch back, break label. An
			// unreachable loop emits nothing.
			if (Reachable)
			{
				InstructionLabel breakLabel = instructions.BreakLabel;
				InstructionLabel continueLabel = instructions.ContinueLabel;
				instructions.ContinueLabel = instructions.CreateLabel();
				instructions.BreakLabel = instructions.CreateLabel();
				instructions.PlaceLabel(instructions.ContinueLabel);
				Condition.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
				instructions.Add(InstructionCode.BranchIfZeroOrNull, instructions.BreakLabel);
				Statement.GenerateInstructions(instructions);
				instructions.Add(InstructionCode.Branch, instructions.ContinueLabel);
				instructions.PlaceLabel(instructions.BreakLabel);
				instructions.BreakLabel = breakLabel;
				instructions.ContinueLabel = continueLabel;
			}
		}
	}
}
