/*
 * Represents one argument in a method call, together with its ref/out modifier.
 * AnalyzeExecutableCode must run before GenerateInstructions. It checks that a ref or out argument
 * denotes something that can be written. GenerateInstructions then pushes the argument's value for
 * a plain argument, or its address for ref and out.
 */
using System;

namespace MiniCSharpInterpreter
{
    internal class ArgumentNode : ProgramNode
    {
        ParameterModifier modifier;
        ExpressionNode expression;

        public ArgumentNode(ParameterModifier modifier, ProgramNode expression)
        {
            this.modifier = modifier;
            // The cast assumes the parser only passes expression nodes here; the check happens
            // once, at construction.
            this.expression = (ExpressionNode)expression;
        }

        public ParameterModifier Modifier
        {
            get
            {
                return modifier;
            }
        }

        public ExpressionNode Expression
        {
            get
            {
                return expression;
            }
        }

        public void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace)
        {
            // An out argument gets SetObtainingValue(false) before analysis, so the flag is
            // already set while the expression is analyzed.
            if (Modifier == ParameterModifier.Out)
                expression.SetObtainingValue(false);

            expression.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

            // If the expression failed analysis, the argument is marked erroneous and the
            // classification checks are skipped, so no follow-on errors are reported.
            if (expression.Erroneous)
            {
                erroneous = true;
                return;
            }

            switch (expression.Classification)
            {
                case ExpressionClassification.Value:
                    if (Modifier != ParameterModifier.None)
                        AddError(CompilerErrorCode.ARefOrOutParameterMustBeAnLValue);
                    break;


                case ExpressionClassification.PropertyAccess:
                    if (Modifier != ParameterModifier.None)
                        AddError(CompilerErrorCode.APropertyMayNotBePassedAsRefOrOutParameter);
                    break;


                case ExpressionClassification.Variable:
                    // A Variable classification is assumed to come from a NameAccessNode. Only
                    // fields are checked further; locals and parameters pass unchecked.
                    FieldDeclarationNode field = ((NameAccessNode)expression).Declaration as FieldDeclarationNode;

                    // A readonly field can still be passed by ref or out where
                    // IsReadOnlyIn(containingMember) says it is writable. The static modifier only
                    // selects which error code is reported.
                    if (field != null && Modifier != ParameterModifier.None && field.IsReadOnlyIn(containingMember))
                    {
                        if (field.OtherModifiers.Contains(TypeMemberModifier.Static))
                            AddError(CompilerErrorCode.AStaticReadonlyFieldCannotBeAssignedTo);
                        else
                            AddError(CompilerErrorCode.AReadonlyFieldCannotBeAssignedTo);
                    }


                    break;

            }
        }

        public void GenerateInstructions(InstructionSequence instructions)
        {
            // Ref and out both load an address; a modifier outside these three cases emits
            // nothing.
            switch (Modifier)
            {
                case ParameterModifier.None:
                    Expression.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadValue);
                    break;
                case ParameterModifier.Ref:
                case ParameterModifier.Out:
                    Expression.GenerateInstructions(instructions, ExpressionInstructionsType.Basic | ExpressionInstructionsType.LoadAddress);
                    break;
            }
        }
    }
}
