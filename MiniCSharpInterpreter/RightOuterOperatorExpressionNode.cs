using System;


namespace MiniCSharpInterpreter {
	/// <summary>
	/// Node for 'expr as Type' and 'expr is Type'.
	/// </summary>
	class RightOuterOperatorExpressionNode : ExpressionNode {

		private RightOuterExpressionOperator expressionOperator;

		private ExpressionNode left;

		private TypeReferenceNode right;

		public RightOuterOperatorExpressionNode(RightOuterExpressionOperator op, ExpressionNode left, TypeReferenceNode right) 
			: base() {
			this.expressionOperator = op;
			this.left = left;
			this.right = right;
		}

		public RightOuterExpressionOperator Operator {
			get {
				return expressionOperator;
			}
		}

		public ExpressionNode Left {
			get {
				return left;
			}
		}

		public TypeReferenceNode Right {
			get {
				return right;
			}
		}

		public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember, SymbolTable containingDeclarationSpace) {

			Classification = ExpressionClassification.Value;
			
			left.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
			right.AnalyzeType();

			if (left.Erroneous || right.Erroneous) {
				erroneous = true;
				return;
			}

			switch (expressionOperator) {
				// handle as
				case RightOuterExpressionOperator.As:

					// check that right type is a reference type
					if (!right.TypeDeclaration.IsReferenceType) {
						AddError(CompilerErrorCode.TheAsOperatorMustBeUsedWithAReferenceType, right.TypeDeclaration);
						return;
					}

					// check that left expression can be converted to the right type
					// using an explicit reference, unboxing, boxing or identity conversion
					ConversionType cvType = Conversions.CanExplicitlyConvert(left, right.TypeDeclaration);
					// Unboxing is not accepted for 'as' here, so 'as' to a value type never gets
					// this far.
					if (cvType != ConversionType.Boxing && cvType != ConversionType.Identity && cvType != ConversionType.Reference) {
						AddError(CompilerErrorCode.CannotExplicitlyConvertTypes, left.Type.TypeDeclaration, right.TypeDeclaration);
						return;
					}

					this.type = right;
					break;

				case RightOuterExpressionOperator.Is:
					// The result of 'is' is bool whatever the operand types are.
					this.type = new TypeReferenceNode("bool");
					break;
			}

			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
		}

		public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type) {
			
			base.GenerateInstructions(instructions, type);

			switch (expressionOperator) {

				// generate instructions for is (Operatori 'is' imaju izvesna preklapanja sa
				// operatorima cast i as, ali postoji i jedna specifinost. Takvo naslanjanje na
				// ostale moglo je biti napravljeno, ali zbog efikasnosti izvravanja (da se ne trai dva
				// puta da li je promenljiva odreenog tipa) odabrano je razdvajanje u nekoliko situacija:
				// 1) konverzija je implicitna - u ovom sluaju 'is' je uvek tano jer je preverena konverzija
				// 2) konverzija je eksplicitna referentna - da bi se moglo znati da se promenljiva moe konvertovati
				//		potrebno je da se datum tip nalazi u strukturi (nasleuje se ili je dat interfejs)
				//		IsInstance(...) * vraa null u svim sluajevima * osim kada se tipovi podudaraju; tada vraa referencu
				//		to se poredi sa null
				// 3) konverzija je unboxing ili vrednosna koji se nikad ne konvertuje - u ovim sluajevima situacija mora
				//		biti uvek netana
				case RightOuterExpressionOperator.Is:
					// check that left expression can be converted to right type
					// using an implicit reference, boxing or identity conversion
					ConversionType conversionType = Conversions.CanImplicitlyConvert(Left, Right.TypeDeclaration);

					// if this is the case it is always true!
					if (conversionType == ConversionType.Identity || conversionType == ConversionType.Reference || conversionType == ConversionType.Boxing) {
						// With an implicit conversion, 'is' is true exactly when the value is not
						// null: (x == null) == 0.
						if (left.Type.TypeDeclaration.IsReferenceType) {
							Left.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue | ExpressionInstructionsType.Basic);
							instructions.Add(InstructionCode.LoadNull);
							instructions.Add(InstructionCode.Equal);
							instructions.Add(InstructionCode.LoadConstant, (byte)0);
							instructions.Add(InstructionCode.Equal);
						} else if (left.Type.TypeDeclaration.IsValueType) {
							instructions.Add(InstructionCode.LoadConstant, (byte)1);
						}
					} else {

						// find if the left node can explicitly be converted to right node
						// if this is the case, it checks whether the right type should be cast to left type

						conversionType = Conversions.CanExplicitlyConvert(Left, Right.TypeDeclaration);

						// IsInstance gives null on a mismatch, so comparing with null and then
						// with 0 yields 1 when the type matches.
						if (conversionType == ConversionType.Reference || conversionType == ConversionType.Unboxing) {
							this.Left.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue | ExpressionInstructionsType.Basic);
							instructions.Add(InstructionCode.IsInstance, Right.TypeDeclaration);
							instructions.Add(InstructionCode.LoadNull);
							instructions.Add(InstructionCode.Equal);

							// All instructions for true returns 0, false returns 1 so we need to negate 'Equal'.
							instructions.Add(InstructionCode.LoadConstant, (byte)(0));
							instructions.Add(InstructionCode.Equal);
						} else {
							// No conversion of any kind exists, so 'is' is always false and the
							// operand is not evaluated.
							instructions.Add(InstructionCode.LoadConstant, (byte)(0));
						}
					}
					break;

				// generate instructions for as (Operatori 'as' imaju izvesna preklapanja sa
				// operatorima cast i is, ali postoji i jedna specifinost. Takvo naslanjanje na
				// ostale moglo je biti napravljeno, ali zbog efikasnosti izvravanja (da se ne trai dva
				// puta da li je promenljiva odreenog tipa) odabrano je razdvajanje u nekoliko situacija:
				// 3) konverzija je implicitna - potrebno je da se izvri i konverzija i da se istovremeno
				//		brinemo za vraenu vrednost; da bi se to moglo uraditi, potrebno je zapamtiti reference
				//		na promenljivu koja nam je dostupna na steku
				// 1) konverzija je eksplicitna referentna - da bi se moglo znati da se promenljiva moe konvertovati
				//		potrebno je da se datum tip nalazi u strukturi (nasleuje se ili je dat interfejs)
				//		u sluaju da uspe vraa se * referenca *, a u sluaju da ne uspe, NULL
				// 2) konverzija je unboxing ili vrednosna koja se ne moe konvertovati - nain rada isti
				//		kao u sluaju konverzije 1)
				case RightOuterExpressionOperator.As:
					// check that left expression can be converted to right type
					// using an implicit reference, boxing or identity conversion
					conversionType = Conversions.CanImplicitlyConvert(Left, Right.TypeDeclaration);

					// An identity conversion leaves the value as it is, so no conversion
					// instructions follow.
					if (conversionType == ConversionType.Identity) {
						Left.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue | ExpressionInstructionsType.Basic);
						return;
					} else if (conversionType == ConversionType.Reference || conversionType == ConversionType.Boxing) {
						Left.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue | ExpressionInstructionsType.Basic);
						Conversions.GenerateInstructions(Left, Right.TypeDeclaration, instructions);
					} else {
						
						// find if the left node can explicitly be converted to right node
						// if this is the case, it checks whether the right type should be cast to left type
						conversionType = Conversions.CanExplicitlyConvert(Left, Right.TypeDeclaration);
						// IsInstance leaves either the reference or null on the stack, which is
						// what 'as' returns.
						if (conversionType == ConversionType.Reference) {
							Left.GenerateInstructions(instructions, ExpressionInstructionsType.LoadValue | ExpressionInstructionsType.Basic);
							instructions.Add(InstructionCode.IsInstance, Right.TypeDeclaration);
						}
					}

					break;
			}
		}

	}

}
