/*
 * Analyzes and emits the base keyword as an expression. Its value is the current instance, typed
 * as the base type of the containing type. It is accepted only inside non-static constructors,
 * methods and property accessors.
 */
using System;

namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents a base access expression.
	/// </summary>
	internal class BaseAccessExpressionNode : ExpressionNode
	{
		public BaseAccessExpressionNode()
		{
		}

		public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember,
			SymbolTable containingDeclarationSpace)
		{
			Classification = ExpressionClassification.Value;
			type = containingMember.TypeDeclaration.BaseType;
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
			// Any other member kind reports that base is not available here; an allowed kind that
			// is static reports a separate error.
			if (containingMember.DeclarationType == DeclarationType.Constructor ||
				containingMember.DeclarationType == DeclarationType.Method ||
				containingMember.DeclarationType == DeclarationType.PropertyAccessor)
			{
				if (containingMember.OtherModifiers.Contains(TypeMemberModifier.Static))
				{
					AddError(CompilerErrorCode.KeywordBaseIsNotValidInAStaticMember);
				}
			}
			else
			{
				AddError(CompilerErrorCode.KeywordBaseIsNotAvailableInTheCurrentContext);
			}
		}

		public override void GenerateInstructions(InstructionSequence instructions,
			ExpressionInstructionsType type)
		{
			if ((type & ExpressionInstructionsType.LoadValue) != 0)
			{
				// Loads argument 0 as the instance, and only when a value load is requested.
				instructions.Add(InstructionCode.LoadArgument, 0);
			}
		}

	}
}
