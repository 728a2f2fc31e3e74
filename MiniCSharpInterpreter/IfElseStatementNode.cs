/*
 * Analyzes and emits an if statement with an optional else branch. The condition is checked as in
 * loops: a method group, a type name or a value not convertible to bool is reported. The analysis
 * also notes whether the condition is the constant true or false. Each branch is then analyzed
 * while the definite-assignment states of the containing member's locals are temporarily
 * rewritten: AssignedAfterTrue locals count as assigned in the true branch and AssignedAfterFalse
 * locals in the false branch. The state at each exit path is recorded with
 * AddUnassignedVariablesAtEndPoint before CorrectVariablesAssignmentState runs. Generated code
 * tests the condition, branches around the true statement, and jumps over the else part when there
 * is one.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents a selection statement which uses "if" - "else" keywords for selecting
	/// execution flow.
	/// </summary>
	internal class IfElseStatementNode : StatementNode
	{
		//Constructor.
		public IfElseStatementNode(ProgramNode condition, ProgramNode trueSt, ProgramNode falseSt)
		{
			this.condition = (ExpressionNode)condition;
			this.trueStatement = (StatementNode)trueSt;
			this.falseStatement = (StatementNode)falseSt;
		}

		private ExpressionNode condition;
		private StatementNode trueStatement;
		private StatementNode falseStatement;

		public ExpressionNode Condition
		{
			get
			{
				return condition;
			}
		}

		public StatementNode TrueStatement
		{
			get
			{
				return trueStatement;
			}
		}

		public StatementNode FalseStatement
		{
			get
			{
				return falseStatement;
			}
		}

		public override void AnalyzeExecutableCode(FunctionMemberNode containingMember,
			SymbolTable containingDeclarationSpace, IterationStatementNode iterationStatement,
			BreakableStatementNode breakableStatement)
		{
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement,
				breakableStatement);
			//Determine type of the condition expression.
			condition.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
			if (condition.Erroneous)
			{
				erroneous = true;
			}
			// Both flags stay false when the condition is erroneous or is not a constant bool, so
			// neither branch is treated as unreachable.
			bool constantTrue = false, constantFalse = false;
			if (!condition.Erroneous)
			{
				switch (condition.Classification)
				{
					case ExpressionClassification.MethodGroup:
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
							constantTrue = condition.ConstantValue is BoolLiteralNode &&
								((BoolLiteralNode)condition.ConstantValue).Value;
							constantFalse = condition.ConstantValue is BoolLiteralNode &&
								!((BoolLiteralNode)condition.ConstantValue).Value;
						}
						break;
				}
			}
			//Calculate definite assignment state of variables at the beginning of the true statement.
			List<ILocalDeclaration> assignedAfterTrue = new List<ILocalDeclaration>();
			// These lists snapshot each local's state after the condition so it can be restored
			// between branches; locals in any other state, such as Assigned, are not recorded.
			List<ILocalDeclaration> assignedAfterFalse = new List<ILocalDeclaration>();
			List<ILocalDeclaration> notAssigned = new List<ILocalDeclaration>();
			foreach (ILocalDeclaration local in containingMember.LocalDeclarations)
			{
				if (local.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterTrue)
				{
					assignedAfterTrue.Add(local);
				}
				else
				{
					if (local.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterFalse)
					{
						assignedAfterFalse.Add(local);
					}
					else
					{
						if (local.DefiniteAssignmentState == DefiniteAssignmentState.NotAssigned)
						{
							notAssigned.Add(local);
						}
					}
				}
			}
			//Analyze the true statement.
			if (!constantTrue)
			{
				// If the condition may be false and there is no else branch, the state at the
				// point of entry, where the condition was false, counts toward the end point.
				if (falseStatement == null)
				{
					// When the condition may be false and there is no else, AssignedAfterFalse
					// locals are briefly marked assigned to record the fall-through state. They
					// are then put back so the true branch still sees them as not yet assigned.
					foreach (ILocalDeclaration local in assignedAfterFalse)
					{
						local.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
					}
					AddUnassignedVariablesAtEndPoint(containingMember.LocalDeclarations);
					foreach (ILocalDeclaration local in assignedAfterFalse)
					{
						local.DefiniteAssignmentState = DefiniteAssignmentState.AssignedAfterFalse;
					}
				}
			}
			// Inside the true branch, a local assigned only when the condition is true, e.g. y in
			// 'if (b && (y = 1) > 0)', counts as assigned.
			foreach (ILocalDeclaration local in assignedAfterTrue)
			{
				local.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
			}
			// E.g. 'if (false) x = 1;' makes the true statement unreachable and reports it, unless
			// that statement is a block.
			trueStatement.Reachable = reachable && !constantFalse;
			if (!trueStatement.Reachable && !(trueStatement is BlockStatementNode))
			{
				AddError(trueStatement.Position, CompilerErrorCode.UnreachableCodeDetected);
			}
			trueStatement.AnalyzeExecutableCode(containingMember, containingDeclarationSpace,
				iterationStatement, breakableStatement);
			// A true branch that cannot complete, such as one that returns, adds nothing.
			if (trueStatement.EndPointReachable)
			{
				AddUnassignedVariablesAtEndPoint(containingMember.LocalDeclarations);
			}
			// Restores the snapshot so that assignments made in the true branch do not count as
			// assignments in the false branch.
			foreach (ILocalDeclaration local in assignedAfterTrue)
			{
				local.DefiniteAssignmentState = DefiniteAssignmentState.AssignedAfterTrue;
			}
			foreach (ILocalDeclaration local in notAssigned)
			{
				local.DefiniteAssignmentState = DefiniteAssignmentState.NotAssigned;
			}
			if (trueStatement.Erroneous || condition.Erroneous)
			{
				erroneous = true;
			}
			//Analyze the false statement if there's any
			if (falseStatement != null)
			{
				foreach (ILocalDeclaration local in assignedAfterFalse)
				{
					local.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
				}
				// E.g. 'if (true) {} else x = 1;' makes the else statement unreachable.
				falseStatement.Reachable = reachable && !constantTrue;
				if (!falseStatement.Reachable && !(falseStatement is BlockStatementNode))
				{
					AddError(falseStatement.Position, CompilerErrorCode.UnreachableCodeDetected);
				}
				falseStatement.AnalyzeExecutableCode(containingMember, containingDeclarationSpace,
					iterationStatement, breakableStatement);
				AddUnassignedVariablesAtEndPoint(containingMember.LocalDeclarations);
				if (falseStatement.Erroneous)
				{
					erroneous = true;
				}
			}
			// Runs only after the fall-through path and both branches have recorded their
			// end-point states.
			CorrectVariablesAssignmentState();
			// With an else, the end is reachable if either branch can finish; without one, also
			// when the condition can be false.
			endPointReachable = (falseStatement != null) ? trueStatement.EndPointReachable ||
				falseStatement.EndPointReachable : trueStatement.EndPointReachable || (reachable && !constantTrue);
		}

		public override void GenerateInstructions(InstructionSequence instructions)
		{
			if (Reachable)
			{
				// falseLabel marks the else code, or the end of the statement when there is no
				// else.
				InstructionLabel falseLabel = instructions.CreateLabel();
				//Condition.
				Condition.GenerateInstructions(instructions, ExpressionInstructionsType.Basic |
					ExpressionInstructionsType.LoadValue);
				//Jump to false statement.
				instructions.Add(InstructionCode.BranchIfZeroOrNull, falseLabel);
				//True statement.
				TrueStatement.GenerateInstructions(instructions);
				if (FalseStatement != null)
				{
					//Jump to end.
					InstructionLabel endLabel = instructions.CreateLabel();
					// Skips the else code once the true branch has run.
					instructions.Add(InstructionCode.Branch, endLabel);
					//False statement.
					instructions.PlaceLabel(falseLabel);
					FalseStatement.GenerateInstructions(instructions);
					//End.
					instructions.PlaceLabel(endLabel);
				}
				else
				{
					instructions.PlaceLabel(falseLabel);
				}
			}
		}

	}
}
