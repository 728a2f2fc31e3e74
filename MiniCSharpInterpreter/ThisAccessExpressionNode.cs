/*
 * Handles the this keyword. Analysis accepts it only inside non-static constructors, methods and
 * property accessors, and types it as the containing class. Code generation loads argument 0 for
 * it.
 */
using System;

namespace MiniCSharpInterpreter
{
	internal class ThisAccessExpressionNode : ExpressionNode
	{
		public ThisAccessExpressionNode()
		{
		}

		public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
		{
			// Set before the checks, so the node is classified as a value even when an error is
			// reported.
			Classification = ExpressionClassification.Value;

			if (containingMember.OtherModifiers.Contains(TypeMemberModifier.Static))
			{
				AddError(CompilerErrorCode.KeywordThisIsNotValidInAStaticMember);
				return;
			}

			if (containingMember.DeclarationType == DeclarationType.Constructor || containingMember.DeclarationType == DeclarationType.Method || containingMember.DeclarationType == DeclarationType.PropertyAccessor)
			{
				type = new TypeReferenceNode(containingMember.TypeDeclaration.Name);
				base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
				return;
			}

			AddError(CompilerErrorCode.KeywordThisIsNotAvailableInTheCurrentContext);
		}

		public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
		{
			// Emits nothing unless the caller asks for the value.
			if ((type & ExpressionInstructionsType.LoadValue) != 0)
				instructions.Add(InstructionCode.LoadArgument, 0);
		}
	}
}
