/*
 * Analyzes and compiles a return statement. Analysis checks that an expression is present exactly
 * when the containing member's return type is not void and that the expression converts to that
 * type. It then records the definite-assignment state at this exit and marks the end point
 * unreachable. Code generation pushes the converted value and jumps to the member's shared return
 * label.
 */
using System;
namespace MiniCSharpInterpreter
{
	internal class ReturnStatementNode : StatementNode
	{
		private ExpressionNode expression;

		public ReturnStatementNode(ExpressionNode expression)
		{
			this.expression = expression;
		}
		
		public ExpressionNode Expression
		{
			get { return expression; }
		}
		
		public override void AnalyzeExecutableCode(
			FunctionMemberNode containingMember,
			SymbolTable containingDeclarationSpace,
			IterationStatementNode iterationStatement,
			BreakableStatementNode breakableStatement)
		{
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace,
				iterationStatement, breakableStatement);

			if (expression != null)
			{
				expression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
				if (expression.Erroneous)
					this.erroneous = true;
				
				// A method name without parentheses or a type name cannot be returned; the switch
				// reports both before any type check.
				if (!expression.Erroneous)
					switch (expression.Classification)
					{
						case ExpressionClassification.MethodGroup:
							NameAccessNode nameAccess = (NameAccessNode)expression;
							this.AddError(expression.Position,
								CompilerErrorCode.MethodReferencedWithoutParentheses, nameAccess.Declaration);
							break;
						case ExpressionClassification.Type:
							this.AddError(expression.Position,
								CompilerErrorCode.NameDenotesSomethingWhereSomethingElseWasExpected,
								((SimpleNameExpressionNode)expression).Name,
								"class", "variable");
							break;
						default:
						
						// valid
						TypeDeclarationNode returnType = containingMember.Type.TypeDeclaration;
						
						// A void member may not return a value, whatever the expression is.
						if (returnType.Name == "void")
						{
							this.AddError(CompilerErrorCode.ReturnKeywordMustNotBeFollowedByAnExpression, containingMember);
						}
						else
						{
							if (Conversions.CanImplicitlyConvert(expression, returnType)
								== ConversionType.NotPossible)
							{
								this.AddError(expression.Position, CompilerErrorCode.CannotImplicitlyConvertTypes,
									expression.Type.TypeDeclaration, returnType);
							}
						}
						break;
					}
			}
			else // void, no expression
			{
				// A bare return is valid only in a void member.
				TypeDeclarationNode returnType = containingMember.Type.TypeDeclaration;
				if (returnType.Name != "void")
				{
					this.AddError(CompilerErrorCode.AnObjectOfATypeConvertibleToTypeIsRequired, returnType);
				}
			}

			// Each return is an exit of the member, so the state of its locals here is recorded on
			// the body for later checks.
			containingMember.Body.AddUnassignedVariablesAtEndPoint(containingMember.LocalDeclarations);
			
			// Code after a return in the same block is unreachable.
			this.endPointReachable = false;
		}
		
		public override void GenerateInstructions(InstructionSequence instructions)
		{
			if (Reachable)
			{
				if (Expression != null)
				{
					Expression.GenerateInstructions(instructions,
						ExpressionInstructionsType.Basic
						| ExpressionInstructionsType.LoadValue);
					// The value is converted to the member's declared return type before the jump.
					Conversions.GenerateInstructions(Expression, instructions.FunctionMember.Type.TypeDeclaration, instructions);
				}
				
				// All returns jump to the single label placed after the body by
				// FunctionMemberNode, which holds the one Return instruction.
				instructions.Add(InstructionCode.Branch, instructions.ReturnLabel);
			}
		}
	}
}
