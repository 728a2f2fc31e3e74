/*
 * Holds one member of an enum and works out its int constant value. Declaration analysis makes the
 * member public and static by default. Code analysis either takes the previous member's value plus
 * one, or 0 when there is no previous member, or checks and converts an explicit value expression.
 * GetConstantValue runs that analysis on demand. While a value is being worked out, the
 * evaluatingConstValue flag is set, so a lookup that loops back to this member becomes a
 * circular-definition error. Of this class's own fields, only constantValue is serialized.
 */
using System;

namespace MiniCSharpInterpreter
{
    [Serializable()]
    class EnumMemberNode : TypeMemberDeclarationNode
    {
        [NonSerialized()]
        ExpressionNode valueExpression;
        [NonSerialized()]
        bool execCodeAnalyzed;
        [NonSerialized()]
        bool evaluatingConstValue;
        /// <summary>
        /// Assigned from outside. It drives the implicit value of a member that has no expression.
        /// </summary>
        [NonSerialized()]
        EnumMemberNode previousMember;
        IntLiteralNode constantValue;

        public EnumMemberNode(string name)
            : base(name, DeclarationType.EnumMember)
        {
            // Members built without a value expression start public. The other constructor leaves
            // this to AnalyzeDeclaration, which makes any member with no protection modifier
            // public.
            this.protectionModifier = TypeMemberModifier.Public;
        }

        public EnumMemberNode(string name, ProgramNode valueExpression)
            : base(name, DeclarationType.EnumMember)
        {
            this.valueExpression = (ExpressionNode)valueExpression;
        }

        public ExpressionNode ValueExpression
        {
            get { return valueExpression; }
            set { valueExpression = value; }
        }

        public override TypeDeclarationNode TypeDeclaration
        {
            get { return base.TypeDeclaration; }
            // Setting the containing enum also gives the member a type reference that names that
            // enum.
            set { base.TypeDeclaration = value; type = new TypeReferenceNode(value.Name); }
        }


        public EnumMemberNode PreviousMember
        {
            get { return previousMember; }
            set { previousMember = value; }
        }

        public override void AnalyzeDeclaration()
        {
            base.AnalyzeDeclaration();

            if (Erroneous)
                return;

            // If the enclosing enum rejects the name, the member is marked erroneous and analysis
            // ends.
            if (!((EnumDeclarationNode)TypeDeclaration).CheckEnumMemberName(this))
            {
                erroneous = true;
                return;
            }

            if (protectionModifier == TypeMemberModifier.None)
                protectionModifier = TypeMemberModifier.Public;

            // A member given no other modifiers is made static.
            if (OtherModifiers.Count == 0)
                OtherModifiers.Add(TypeMemberModifier.Static);
        }

        public override void AnalyzeExecutableCode()
        {
            // The flag is set only after every step below, so it marks a finished analysis,
            // whether that analysis succeeded or failed.
            if (execCodeAnalyzed)
                return;

            base.AnalyzeExecutableCode();

            if (valueExpression == null)
            {
                // Implicitly calculated value.
                int value = 0;
                if (previousMember != null)
                {
                    // The flag stays set while the previous member is evaluated. If that chain
                    // calls back into this member's GetConstantValue, the circular-definition
                    // error is raised there and null comes back.
                    evaluatingConstValue = true;
                    IntLiteralNode previousMemberValue = previousMember.GetConstantValue();
                    evaluatingConstValue = false;
                    try
                    {
                        // A null previous value, which comes from an error, leaves this member at
                        // 0. Otherwise the value is one more: a previous 5 gives 6. A previous
                        // int.MaxValue overflows the checked addition, which reports the value as
                        // too large and also leaves 0.
                        if (previousMemberValue != null)
                            value = checked(previousMemberValue.Value + 1);
                    }
                    catch (OverflowException)
                    {
                        AddError(CompilerErrorCode.TheEnumerationValueIsTooLarge, this, "int");
                    }
                }

                constantValue = new IntLiteralNode(value);
                // The literal is analyzed with this member as its containing member and no symbol
                // table.
                constantValue.AnalyzeExecutableCode(this, null);
            }
            else
            {
                // Calculated using valueExpression.
                evaluatingConstValue = true;
                // The expression is analyzed with the flag set, so a reference back to this member
                // inside it is caught as circular.
                valueExpression.AnalyzeExecutableCode(this, null);
                evaluatingConstValue = false;

                if (valueExpression.Erroneous)
                    erroneous = true;

                if (!erroneous)
                {
                    // The value must convert to int through an identity, numeric, enumeration or
                    // constant-expression conversion, and it must have a compile-time constant
                    // value. Any other possible conversion kind is reported as not constant.
                    ConversionType convType = Conversions.CanImplicitlyConvert(
                        valueExpression, MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int"));

                    if (convType == ConversionType.NotPossible)
                    {
                        AddError(valueExpression.Position, 
                            CompilerErrorCode.CannotImplicitlyConvertTypes, 
                            valueExpression.Type, MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int"));
                    }
                    else if (convType != ConversionType.Identity && convType != ConversionType.Numeric &&
                        convType != ConversionType.Enumeration && convType != ConversionType.ConstantExpression)
                    {
                        AddError(valueExpression.Position, CompilerErrorCode.TheExpressionAssignedToConstantMustBeConstant, this);
                    }
                    else if (valueExpression.ConstantValue == null)
                    {
                        AddError(valueExpression.Position, CompilerErrorCode.TheExpressionAssignedToConstantMustBeConstant, this);
                    }
                    else
                    {
                        // The constant is converted to int at compile time, and the result is used
                        // as an IntLiteralNode.
                        constantValue = (IntLiteralNode)Conversions.CompileTimeConversion(
                            valueExpression.ConstantValue, MiniCSharpCompiler.CurrentCompiler.TypeTable.GetType("int"));
                        constantValue.AnalyzeExecutableCode(this, null);
                    }
                }
            }

            execCodeAnalyzed = true;
        }

        public IntLiteralNode GetConstantValue()
        {
            // Being entered again while this member's own value is being evaluated means the
            // definition refers to itself.
            if (evaluatingConstValue)
            {
                AddError(CompilerErrorCode.TheEvaluationOfTheConstantValueInvolvesCircularDefinition, this);
                return null;
            }

            // The value is computed on first request. After a failed analysis, the guard in
            // AnalyzeExecutableCode returns at once and null is returned.
            if (constantValue == null)
            {
                AnalyzeExecutableCode();
            }

            return constantValue;
        }
    }
}
