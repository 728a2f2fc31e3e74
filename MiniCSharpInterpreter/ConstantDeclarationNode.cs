/*
 * Declares a class constant whose value is computed lazily and at most once, by analyzing its
 * initializer expression and converting the result to the declared type. Other code reads the
 * value through GetConstantValue, which runs the analysis on demand. A flag that is set only while
 * the initializer is being analyzed turns a self-referencing definition into a circular-definition
 * error instead of endless recursion. Only the computed literal is serialized; the initializer
 * expression and the analysis flags are not.
 */
using System;
namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A class for constant declarations in classes.
	/// </summary>
	[Serializable]
	internal class ConstantDeclarationNode : ClassMemberDeclarationNode
	{
		[NonSerialized] private ExpressionNode valueExpression;
		[NonSerialized] private bool execCodeAnalyzed;
		[NonSerialized] private bool evaluatingConstValue; // to prevent infinite recursion
		/// <summary>
		/// Stays null until analysis finds a valid constant initializer; afterwards it holds the
		/// literal already converted to the declared type.
		/// </summary>
		private LiteralNode constantValue;

        /// <summary>
        /// Creates a new ConstantDeclarationNode.
        /// </summary>
        /// <param name="name">Constant's name.</param>
        /// <param name="type">Representation of the constant's type.</param>
        /// <param name="init">ExpressionNode that represents constant's value expression.</param>
		public ConstantDeclarationNode(string name, TypeReferenceNode type, ExpressionNode init)
			: base(name, type, DeclarationType.Constant)
		{
			this.valueExpression = init;
		}

		public ExpressionNode ValueExpression
		{
			get { return valueExpression; }
		}

        /// <summary>
        /// Analyzes the code of this declaration.
        /// </summary>
		public override void AnalyzeDeclaration()
		{
			base.AnalyzeDeclaration();
			if (Erroneous)
				return;

			// A name clash with another member of the class marks this declaration erroneous and
			// skips the modifier checks.
			if (!((ClassDeclarationNode)TypeDeclaration).CheckClassMemberName(this))
			{
				this.erroneous = true;
				return;
			}

			// With no access modifier written, the constant defaults to private.
			if (this.protectionModifier == TypeMemberModifier.None)
				this.protectionModifier = TypeMemberModifier.Private;

			// Every modifier in OtherModifiers is reported: static gets its own message, and any
			// other modifier gets the generic one with its lower-cased name.
			foreach (TypeMemberModifier mod in this.OtherModifiers)
			{
                switch (mod)
				{
					case TypeMemberModifier.Static:
						this.AddError(CompilerErrorCode.TheConstantCannotBeMarkedStatic, this);
						break;
					default:
						this.AddError(CompilerErrorCode.SpecifiedModifierIsNotValidForThisItem, 
                             mod.ToString().ToLower());
						break;
				}
			}

			// Only when no modifier was written is static added, so the constant is then treated
			// as a static member during later lookups.
			if (this.OtherModifiers.Count == 0)
                this.OtherModifiers.Add(TypeMemberModifier.Static);
        }

        /// <summary>
        /// Analyzes the value expression of this declaration, detects errors
        /// and computes the constant value.
        /// </summary>
		public override void AnalyzeExecutableCode()
		{
			// The guard lets GetConstantValue trigger analysis early from another member without
			// the class-wide pass repeating it.
			if (execCodeAnalyzed)
				return;
			base.AnalyzeExecutableCode();
			if (valueExpression != null)
			{
				// While this flag is set, a GetConstantValue call on this same declaration means
				// the initializer refers back to it, as in A = B with B = A.
				evaluatingConstValue = true;
				valueExpression.AnalyzeExecutableCode(this, null);
				evaluatingConstValue = false;
				
				if (valueExpression.Erroneous)
					this.erroneous = true;
				
				if (!erroneous)
				{
					// Only conversions the checks below accept lead to a stored value; a reference
					// conversion from anything but the null literal is rejected as non-constant.
					ConversionType convType = Conversions.CanImplicitlyConvert(valueExpression, Type.TypeDeclaration);
					
					if (convType == ConversionType.NotPossible)
						this.AddError(valueExpression.Position, CompilerErrorCode.CannotImplicitlyConvertTypes,
							ValueExpression.Type.Name, Type.Name);
					else if (convType != ConversionType.Identity
						&& convType != ConversionType.Numeric
                        && convType != ConversionType.Enumeration
						&& convType != ConversionType.ConstantExpression
						&& convType == ConversionType.Reference
						&& !(ValueExpression.ConstantValue is NullLiteralNode))
					{
						this.AddError(valueExpression.Position, CompilerErrorCode.TheExpressionAssignedToConstantMustBeConstant, this);
					}
					else if (valueExpression.ConstantValue == null)
					{
						this.AddError(valueExpression.Position, CompilerErrorCode.TheExpressionAssignedToConstantMustBeConstant, this);
					}
					else // valid const expression
						constantValue = Conversions.CompileTimeConversion(valueExpression.ConstantValue,
							Type.TypeDeclaration);
				}
			}
			execCodeAnalyzed = true;
		}

		public LiteralNode GetConstantValue()
		{
			// Reaching here while this constant's own initializer is being analyzed reports the
			// circular definition and yields null, so the caller sees no value.
			if (evaluatingConstValue)
			{
				this.AddError(CompilerErrorCode.TheEvaluationOfTheConstantValueInvolvesCircularDefinition, this);
				return null;
			}
			AnalyzeExecutableCode();
			return constantValue;
		}
	}
}
