/*
 * Represents an expression in parentheses. Analysis runs on the inner expression, then copies its
 * type, classification, constant value and error state onto this node before the base analysis
 * runs. Code generation passes straight through to the inner expression.
 */
using System;

namespace MiniCSharpInterpreter
{
    class ParenthesizedExpressionNode : ExpressionNode
    {
        ExpressionNode expression;


        public ParenthesizedExpressionNode(ExpressionNode expression)
        {
            this.expression = expression;
        }

        public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
        {
            expression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
            // An error in the inner expression marks this node as erroneous too.
            if (expression.Erroneous)
                erroneous = true;
            type = expression.Type;
            Classification = expression.Classification;
            this.constantValue = expression.ConstantValue;
            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
        }

        public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
        {
            // Parentheses emit no instructions of their own.
            expression.GenerateInstructions(instructions, type);
        }

    }
}
