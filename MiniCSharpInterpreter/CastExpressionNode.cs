/*
 * Explicit cast expression. Analysis runs the inner expression and the base analysis of the target
 * type, then rejects casts with no explicit conversion. Constants are folded where the conversion
 * kind permits, so code generation emits either the folded literal or the inner value followed by
 * conversion instructions.
 */
using System;

namespace MiniCSharpInterpreter
{
    internal class CastExpressionNode : ExpressionNode
    {
        private ExpressionNode expression;

        /// <summary>
        /// The target type is handed to the base constructor; the checks below read it through
        /// Type.
        /// </summary>
        public CastExpressionNode(TypeReferenceNode type, ExpressionNode expression)
        : base(type)
        {
            this.expression = expression;
        }

        public ExpressionNode Expression
        {
            get { return expression; }
        }

        #region Semantic Analysis

        public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable
            containingDeclarationSpace)
        {
            Classification = ExpressionClassification.Value;

            expression.AnalyzeExecutableCode(containingMember,
                containingDeclarationSpace);

            // Base analysis runs even when the inner expression failed; both error flags are
            // checked afterwards.
            base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);

            if (expression.Erroneous || erroneous)
            {
                erroneous = true;
                return;
            }

            // An erroneous target type stops analysis without adding a further error here.
            if (Type.Erroneous)
            {
                erroneous = true;
                return;
            }

            ConversionType cot = Conversions.CanExplicitlyConvert(expression,
                type.TypeDeclaration);
            // The error names the source type and then the target type.
            if (cot == ConversionType.NotPossible)
            {
                AddError(CompilerErrorCode.CannotExplicitlyConvertTypes, expression.Type.Name,
                    type.Name);
                return;
            }

            // Folding by conversion kind: identity and constant-expression reuse the inner
            // constant, numeric and enumeration build a converted literal, and reference keeps
            // only a null literal. Any other kind leaves constantValue null, so the cast runs at
            // run time.
            if (Expression.ConstantValue != null)
            {
                switch (cot)
                {
                    case ConversionType.Identity:
                        constantValue = Expression.ConstantValue;
                        break;
                    case ConversionType.Numeric:
                    case ConversionType.Enumeration:
                        // A constant that does not fit the target type throws OverflowException
                        // during compile-time conversion. It is reported as ConstantValueCannotBeConverted,
                        // and the cast then keeps no constant value.
                        try
                        {
                            constantValue = Conversions.CompileTimeConversion
                            (Expression.ConstantValue, Type.TypeDeclaration);
                            // The new literal is analysed so it carries its own type information
                            // like any other constant.
                            constantValue.AnalyzeExecutableCode(containingMember,
                                containingDeclarationSpace);
                        }
                        catch (OverflowException)
                        {
                            AddError(Expression.Position,
                                CompilerErrorCode.ConstantValueCannotBeConverted,
                                Expression.ConstantValue, Type.TypeDeclaration);
                        }
                        break;
                    case ConversionType.Reference:
                        if (expression.ConstantValue is NullLiteralNode)
                        {
                            constantValue = expression.ConstantValue;
                        }
                        break;
                    case ConversionType.ConstantExpression:
                        constantValue = Expression.ConstantValue;
                        break;
                }
            }
        }
        #endregion

        #region CodeGeneration

        /// <summary>
        /// Emits nothing unless LoadValue is requested; the folded literal, when present, replaces
        /// the inner expression and the conversion.
        /// </summary>
        public override void GenerateInstructions(InstructionSequence instructions,
            ExpressionInstructionsType type)
        {
            if ((type & ExpressionInstructionsType.LoadValue) != 0)
            {
                if (constantValue != null)
                {
                    constantValue.GenerateInstructions(instructions,
                        ExpressionInstructionsType.Basic |
                        ExpressionInstructionsType.LoadValue);
                }
                else
                {
                    expression.GenerateInstructions(instructions,
                        ExpressionInstructionsType.Basic |
                        ExpressionInstructionsType.LoadValue);
                    Conversions.GenerateInstructions(expression, Type.TypeDeclaration,
                        instructions);
                }
            }
        }
        #endregion
    }
}
