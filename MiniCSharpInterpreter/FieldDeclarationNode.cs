using System;
namespace MiniCSharpInterpreter {
	[Serializable]
	internal class FieldDeclarationNode : ClassMemberDeclarationNode {
		/// <summary>
		/// Index is set externally and used at runtime to locate the field's value.
		/// </summary>
		private int index;
		[NonSerialized]
		private ExpressionNode valueExpression = null;
		[NonSerialized]
		private VariableInitializerNode initializer = null;
		public FieldDeclarationNode(string name, TypeReferenceNode type, VariableInitializerNode init)
            : base(name, type, DeclarationType.Field) {
			initializer = init;
		}
		public ExpressionNode ValueExpression { get { return valueExpression; } }
		//* during AnalyzeExecutableCode TypeTable sets field index *//
		//* then Index are taken for runtime *//
		public int Index { get { return index; } set { index = value; } }
		/// <summary>
		/// A field without a protection modifier becomes private; virtual, override and abstract
		/// are reported as errors.
		/// </summary>
		public override void AnalyzeDeclaration() {
			base.AnalyzeDeclaration();
			if(Erroneous) {
				return;
			}
			//* cast is allowed ar this time beacause AnalyzeDeclaration is executed after AnalyzeMembersDeclaration *//
			if(!((ClassDeclarationNode)TypeDeclaration).CheckClassMemberName(this)) {
				erroneous = true;
				return;
			}
			//* no modifier, set it to private *//
			if(protectionModifier == TypeMemberModifier.None) {
				protectionModifier = TypeMemberModifier.Private;
			}
			foreach(TypeMemberModifier modifier in OtherModifiers) {
				switch(modifier) {
				case TypeMemberModifier.Virtual:
				case TypeMemberModifier.Override:
				case TypeMemberModifier.Abstract:
					AddError(CompilerErrorCode.SpecifiedModifierIsNotValidForThisItem, modifier.ToString().ToLower());
					break;
				}
			}
		}
		/// <summary>
		/// The initializer becomes valueExpression, and an array initializer is turned into an
		/// array creation using the declared element type and rank.
		/// </summary>
		public override void AnalyzeExecutableCode() {
			base.AnalyzeExecutableCode();
			if(erroneous) {
				return;
			}
			if(initializer != null) {
				if(initializer.Expression != null) {
					valueExpression = initializer.Expression;
				}
				else if(initializer.ArrayInitializer != null) {
					if(type.TypeDeclaration.IsArray) {
						valueExpression = new ArrayCreationNode(type.ArrayElementNode, type.RankCount,	initializer.ArrayInitializer);
					}
					else {
						//* array initializer used for non-array type name *//
						AddError(CompilerErrorCode.CannotUseArrayInitializerToInitializeNonArrayType);
					}
				}
			}
			if(valueExpression != null) {
				//* check the types *//
				valueExpression.AnalyzeExecutableCode(this, null);
				ConversionType convert = Conversions.CanImplicitlyConvert(valueExpression, Type.TypeDeclaration);
				if(!ValueExpression.Erroneous && convert == ConversionType.NotPossible) {
					AddError(CompilerErrorCode.CannotImplicitlyConvertTypes, ValueExpression.Type.Name, Type.Name);
				}
				else if(convert == ConversionType.ConstantExpression) {
					valueExpression = Conversions.CompileTimeConversion(ValueExpression.ConstantValue, type.TypeDeclaration);
				}
			}
		}
		/// <summary>
		/// A readonly field can be written only inside a constructor of its own class of matching
		/// kind: the static constructor for a static field, an instance constructor otherwise.
		/// </summary>
		public bool IsReadOnlyIn(TypeMemberDeclarationNode containingMember) {
			if(!OtherModifiers.Contains(TypeMemberModifier.ReadOnly)) {
				return false;
			}
			if(OtherModifiers.Contains(TypeMemberModifier.Static)) {
				if(containingMember.DeclarationType != DeclarationType.Constructor
					|| !containingMember.OtherModifiers.Contains(TypeMemberModifier.Static) 
					|| containingMember.TypeDeclaration != TypeDeclaration) {
					//* "static" field is readonly in any member except static ctor of its containing class *//
					return true;
				}
			}
			else if(containingMember.DeclarationType != DeclarationType.Constructor 
				|| containingMember.OtherModifiers.Contains(TypeMemberModifier.Static) 
				|| containingMember.TypeDeclaration != TypeDeclaration) {
				//* instance field is readonly in any member except instance ctor of its containing class *//
				return true;
			}
			return false;
		}

	}
}
