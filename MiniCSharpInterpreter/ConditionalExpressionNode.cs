/*
 * Analyzes and emits the conditional operator c ? a : b. Analysis runs the condition, then each
 * branch against its own copy of every local's definite-assignment state, and merges the two
 * results. It checks that the condition converts to bool and picks a result type that both
 * branches convert to. When the condition is a constant it folds the result. Code generation emits
 * only the live branch for a constant condition; otherwise it branches on the condition with both
 * arms.
 */
using System;
using System.Collections.Generic;

namespace MiniCSharpInterpreter {
	class ConditionalExpressionNode : ExpressionNode {
		
		private ExpressionNode booleanExpression;

		private ExpressionNode trueExpression;

		private ExpressionNode falseExpression;

		/// <summary>
		/// Set when the condition folds to the literal true. Together with conditionEqualsFalse it
		/// decides which branch's assignment states survive the merge and which arm alone is
		/// emitted.
		/// </summary>
		private bool conditionEqualsTrue;

		private bool conditionEqualsFalse;

		public ConditionalExpressionNode(ExpressionNode booleanExpr, ExpressionNode trueExpr, ExpressionNode falseExpr) 
			: base() {
			this.booleanExpression = booleanExpr;
			this.trueExpression = trueExpr;
			this.falseExpression = falseExpr;
		}

		public ExpressionNode BooleanExpression {
			get {
				return booleanExpression;
			}
		}

		public ExpressionNode TrueExpression {
			get {
				return trueExpression;
			}
		}

		public ExpressionNode FalseExpression {
			get {
				return falseExpression;
			}
		}

		public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace) {
			
			FunctionMemberNode containingFunction = containingMember as FunctionMemberNode;

			booleanExpression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

			// before holds one state per local, matched by index into LocalDeclarations. That
			// pairing relies on the list keeping its length and order while the branches are
			// analyzed.
			List<DefiniteAssignmentState> before = new List<DefiniteAssignmentState>();
			if (containingFunction != null) {
				foreach (ILocalDeclaration local in containingFunction.LocalDeclarations) {
					before.Add(local.DefiniteAssignmentState);
					// A local assigned whenever the condition is true counts as assigned inside
					// the true branch.
					if (local.DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterTrue) {
						local.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
					}
				}
			}
			trueExpression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

			if (containingFunction != null) {
				// This swaps states: each local is restored to its post-condition state for the
				// false branch, and the true branch's result is kept in before[i].
				for (int i = 0; i < containingFunction.LocalDeclarations.Count; i++) {
					DefiniteAssignmentState tmp = containingFunction.LocalDeclarations[i].DefiniteAssignmentState;
					containingFunction.LocalDeclarations[i].DefiniteAssignmentState = before[i];
					before[i] = tmp;
					// A local assigned whenever the condition is false counts as assigned inside
					// the false branch.
					if (containingFunction.LocalDeclarations[i].DefiniteAssignmentState == DefiniteAssignmentState.AssignedAfterFalse) {
						containingFunction.LocalDeclarations[i].DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
					}
				}
			}
			falseExpression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

			// An error in any part returns before the merge and type checks, leaving locals with
			// the false branch's states.
			if (booleanExpression.Erroneous || trueExpression.Erroneous || falseExpression.Erroneous) {
				erroneous = true;
				return;
			}

			conditionEqualsTrue = booleanExpression.ConstantValue is BoolLiteralNode && ((BoolLiteralNode)booleanExpression.ConstantValue).Value;
			conditionEqualsFalse = booleanExpression.ConstantValue is BoolLiteralNode && !((BoolLiteralNode)booleanExpression.ConstantValue).Value;
		
			if (containingFunction != null) {
				for (int i = 0; i < containingFunction.LocalDeclarations.Count; i++) {
					// Merge step: a constant true keeps the true branch's states, and a constant
					// false leaves the false branch's states in place. Otherwise a local is
					// Assigned only when both branches assigned it. For example, Assigned in one
					// branch and AssignedAfterTrue in the other yields NotAssigned.
					if (conditionEqualsTrue) {
						containingFunction.LocalDeclarations[i].DefiniteAssignmentState = before[i];
					} else if (!conditionEqualsFalse) {
						if (containingFunction.LocalDeclarations[i].DefiniteAssignmentState == DefiniteAssignmentState.Assigned && before[i] == DefiniteAssignmentState.Assigned) {
							containingFunction.LocalDeclarations[i].DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
						} else {
							containingFunction.LocalDeclarations[i].DefiniteAssignmentState = DefiniteAssignmentState.NotAssigned;
						}
					}
				}
			}
		
			TypeDeclarationNode boolType = MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("bool");

			if (Conversions.CanImplicitlyConvert(booleanExpression, boolType) == ConversionType.NotPossible) {
				AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, booleanExpression.Type, boolType);
			}
			// The false branch is tested against the true branch's type first, so when each
			// converts to the other, the true branch's type wins.
			if (Conversions.CanImplicitlyConvert(falseExpression, trueExpression.Type.TypeDeclaration) != ConversionType.NotPossible) {
				this.type = trueExpression.Type;
			} else if (Conversions.CanImplicitlyConvert(trueExpression, falseExpression.Type.TypeDeclaration) != ConversionType.NotPossible) {
				this.type = falseExpression.Type;
			} else {
				AddError(CompilerErrorCode.TypeOfConditionalExpressionCannotBeDetermined, this.trueExpression.Type.Name, this.falseExpression.Type.Name);
			}
				
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

			// -- optimization: if BooleanExpression is constant, evaluate true and false expressions
			if (!Erroneous && BooleanExpression.ConstantValue != null) {
				// The chosen branch's ConstantValue may itself be null, as in true ? x : 1, and
				// then the expression stays non-constant.
				this.constantValue = (((BoolLiteralNode)BooleanExpression.ConstantValue).Value ? TrueExpression : falseExpression).ConstantValue;
			}
		}

		public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type) {

			// Without the LoadValue flag, nothing is emitted.
			if ((type & ExpressionInstructionsType.LoadValue) != 0) {
				if (constantValue != null) {
					constantValue.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
				} else if (conditionEqualsTrue) {
					trueExpression.GenerateInstructions(instructions, type);
					Conversions.GenerateInstructions(trueExpression, Type.TypeDeclaration, instructions);
				} else if (conditionEqualsFalse) {
					falseExpression.GenerateInstructions(instructions, type);
					Conversions.GenerateInstructions(falseExpression, Type.TypeDeclaration, instructions);
				} else {
					booleanExpression.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue | ExpressionInstructionsType.Basic);
					Conversions.GenerateInstructions(booleanExpression, MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("bool"), instructions);

					InstructionLabel falseLabel = instructions.CreateLabel();
					InstructionLabel endLabel = instructions.CreateLabel();

					// The condition's bool is on the stack here, and a zero jumps to the false
					// arm. Each arm leaves one value converted to the result type, and the true
					// arm jumps over the false arm to endLabel.
					instructions.Add(InstructionCode.BranchIfZeroOrNull, falseLabel);

					trueExpression.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue | ExpressionInstructionsType.Basic);
					Conversions.GenerateInstructions(trueExpression, Type.TypeDeclaration, instructions);

					instructions.Add(InstructionCode.Branch, endLabel);
					instructions.PlaceLabel(falseLabel);

					falseExpression.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue | ExpressionInstructionsType.Basic);
					Conversions.GenerateInstructions(falseExpression, Type.TypeDeclaration, instructions);

					instructions.PlaceLabel(endLabel);
				}
			}

		}

	}

}
