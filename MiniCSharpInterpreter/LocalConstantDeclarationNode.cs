/*
 * Checks a local const declaration. After the base analysis of the initializer, the value must
 * convert implicitly to the declared type and be a compile-time constant. Code generation emits
 * nothing for the declaration itself.
 */
using System;

namespace MiniCSharpInterpreter
{
    class LocalConstantDeclarationNode : LocalDeclarationNode
    {
        public LocalConstantDeclarationNode(string name, TypeReferenceNode type, VariableInitializerNode initializer)
            : base(name, initializer, DeclarationType.LocalConstant)
        {
            Type = type;
        }

        public override void AnalyzeExecutableCode(
            FunctionMemberNode containingMember, SymbolTable containingDeclarationSpace, 
            IterationStatementNode iterationStatement, BreakableStatementNode breakableStatement)
        {
            // Set before the base analysis, so the constant counts as assigned from the start.
            everAssigned = true;

            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace, iterationStatement, breakableStatement);

            if (erroneous)
                return;

            // valueExpression is the inherited initializer expression, and its conversion kind
            // decides which checks follow.
            ConversionType convType = Conversions.CanImplicitlyConvert(valueExpression, Type.TypeDeclaration);

            if (convType == ConversionType.NotPossible)
            {
                AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, valueExpression.Type.Name, Type.Name);
                return;
            }

            // Through a reference conversion only null is a constant.
            if (convType == ConversionType.Reference && !(valueExpression.ConstantValue is NullLiteralNode))
            {
                AddError(CompilerErrorCode.TheExpressionAssignedToConstantMustBeConstant, this);
                return;
            }

            // Any other initializer without a constant value is rejected, such as one whose value
            // is known only at run time.
            if (valueExpression.ConstantValue == null)
            {
                AddError(CompilerErrorCode.TheExpressionAssignedToConstantMustBeConstant, this);
            }
        }

        public override void GenerateInstructions(InstructionSequence instructions)
        {
        }
    }
}
