/*
 * Analyzes and compiles a new-object expression. For classes, analysis rejects abstract types,
 * resolves one accessible non-static constructor for the arguments, and marks locals passed as out
 * as assigned. For value types, analysis allows only an argument-free creation. Code generation
 * pushes the arguments, packing any extra ones into a parameter array held in a temporary local.
 * It then emits object creation with the chosen constructor, or loads the value type's default
 * value. The result is popped when the caller does not need it.
 */
using System;
using System.Collections.Generic;
namespace MiniCSharpInterpreter
{
	/// <summary>
	/// ExpressionNode representing Object Creation Expression.
	/// </summary>
	class ObjectCreationExpressionNode : ExpressionNode
	{
		private List<ArgumentNode> arguments;
		/// <summary>
		/// Stays null for value types and for failed resolution; generation uses it to decide
		/// whether to push arguments.
		/// </summary>
		private ConstructorDeclarationNode selectedConstructor;
		
        /// <summary>
        /// Creates a new node.
        /// </summary>
        /// <param name="type">Type of the object being created.</param>
        /// <param name="arguments">List of ArgumentNode's.</param>
		public ObjectCreationExpressionNode(ProgramNode type, ListNode arguments)
			: base((TypeReferenceNode)type)
		{
			this.arguments = new List<ArgumentNode>();
			if (arguments != null)
				foreach (ArgumentNode arg in arguments)
					this.arguments.Add(arg);
		}
		
		public List<ArgumentNode> Arguments
		{
			get { return arguments; }
		}

		/// <summary>
		/// A creation may stand alone as a statement, in which case the result is discarded by the
		/// Pop at the end of generation.
		/// </summary>
		public override bool IsStatementExpression
		{
			get
			{
				return true;
			}
		}
		
		public override void AnalyzeExecutableCode(TypeMemberDeclarationNode containingMember,
			SymbolTable containingDeclarationSpace)
		{
			Classification = ExpressionClassification.Value;
			base.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
			
			foreach (ArgumentNode arg in arguments)
			{
				arg.AnalyzeExecutableCode(containingMember, containingDeclarationSpace);
				if (arg.Erroneous)
					this.erroneous = true;
			}
			
			// Argument errors stop analysis before constructor lookup, which would otherwise
			// report a second, misleading error.
			if (erroneous)
				return;

			// Array creation is not handled by this node, so reaching it with an array type is
			// reported as an internal error.
			if (type.TypeDeclaration.IsArray)
			{
				this.AddError(CompilerErrorCode.InternalCompilerError);
				return;
			}
				
			if (type.TypeDeclaration.IsValueType)
			{
				// A value type can only be created without arguments; it gets its default value.
				if (arguments.Count > 0)
				{
					this.AddError(CompilerErrorCode.TheTypeHasNoConstructorsDefined, type);
					return;
				}
			}
			else if (type.TypeDeclaration.IsReferenceType)
			{
				ClassDeclarationNode classType = (ClassDeclarationNode)type.TypeDeclaration;
				// An abstract class is reported, but overload resolution still runs, so a bad
				// argument list is reported as well.
				if (classType.Modifier == ClassModifier.Abstract)
				{
					this.AddError(CompilerErrorCode.CannotCreateInstanceOfAbstractClass,
						classType.Name);
				}
				
				IList<IOverloadable> selected = MiniCSharpSematicRules.OverloadResolution(
					classType.GetAccessibleConstructors(containingMember.TypeDeclaration),
					arguments);
				
				// Resolution must yield exactly one candidate, and a static constructor does not
				// count as a match.
				if (selected.Count == 0
					|| selected.Count > 1
					|| ((ConstructorDeclarationNode)selected[0]).OtherModifiers
					.Contains(TypeMemberModifier.Static))
				{
					this.AddError(CompilerErrorCode.NoOverloadApplicable,
						classType.Name);
					return;
				}
				
				selectedConstructor = (ConstructorDeclarationNode)selected[0];
			}
			
			// After a successful call, every local passed as an out argument is definitely
			// assigned.
			foreach (ArgumentNode arg in arguments)
				if (!arg.Erroneous && arg.Modifier == ParameterModifier.Out)
				{
					ILocalDeclaration localDec
						= ((NameAccessNode)arg.Expression).Declaration as ILocalDeclaration;
					if (localDec != null)
						localDec.DefiniteAssignmentState = DefiniteAssignmentState.Assigned;
				}
		}
		
	    public override void GenerateInstructions(InstructionSequence instructions, ExpressionInstructionsType type)
		{
			if ((type & ExpressionInstructionsType.Basic) != 0)
			{
				// arguments, if any
				if (selectedConstructor != null)
				{
					// normal
					int boundToMethodParametersCount = selectedConstructor.FormalParameters.Count;
					// In expanded form, the last formal parameter takes no single argument; for
					// example, with formals (int a, params int[] rest) and four arguments, one
					// argument is bound directly.
					if (MiniCSharpSematicRules.IsApplicable(selectedConstructor, arguments)
						== FunctionMemberApplicableType.ApplicableInExpandedForm)
					{
						--boundToMethodParametersCount;
					}
					for (int i = 0; i < boundToMethodParametersCount; i++)
					{
						arguments[i].GenerateInstructions(instructions);
						if (arguments[i].Modifier == ParameterModifier.None)
							Conversions.GenerateInstructions(arguments[i].Expression,
								selectedConstructor.FormalParameters[i].Type.TypeDeclaration,
								instructions);
					}
					// parameter array
					if (boundToMethodParametersCount < selectedConstructor.FormalParameters.Count)
					{
						// Continuing the example, a new array of length 4 - 1 = 3 is created, and
						// arguments 1 to 3 are stored at indexes 0 to 2.
						ArrayDeclarationNode paramArrayType = (ArrayDeclarationNode)
							selectedConstructor.FormalParameters[boundToMethodParametersCount].Type.TypeDeclaration;
						
						instructions.Add(InstructionCode.LoadConstant,
							arguments.Count - boundToMethodParametersCount);
						instructions.Add(InstructionCode.NewArray, paramArrayType);
						
						// The array is kept in a fresh local slot of the enclosing member, so it
						// can be reloaded for each element store and finally left on the stack as
						// the last argument.
						TempVariable tempVar = new TempVariable();
						instructions.FunctionMember.AddLocalVariable(tempVar);
						tempVar.GenerateInstructions(instructions,
							ExpressionInstructionsType.Basic
							| ExpressionInstructionsType.StoreValue);

						for (int i = boundToMethodParametersCount; i < arguments.Count; i++)
						{
							tempVar.GenerateInstructions(instructions,
								ExpressionInstructionsType.Basic
								| ExpressionInstructionsType.LoadValue);
							instructions.Add(InstructionCode.LoadConstant,
								i - boundToMethodParametersCount);
							arguments[i].GenerateInstructions(instructions);
							Conversions.GenerateInstructions(
								arguments[i].Expression,
								paramArrayType.ElementType.TypeDeclaration, instructions);
							instructions.Add(InstructionCode.StoreElement, 1);
						}
						tempVar.GenerateInstructions(instructions,
							ExpressionInstructionsType.Basic
							| ExpressionInstructionsType.LoadValue);
					}
				}

				// Reference types call the selected constructor; value types just load their
				// default value, because they take no arguments.
				if (this.type.TypeDeclaration.IsReferenceType)
				{
					instructions.Add(InstructionCode.NewObject, selectedConstructor);
				}
				else if (this.type.TypeDeclaration.IsValueType)
				{
					instructions.Add(InstructionCode.LoadConstant,
						(ValueTypeObjectData)DefaultValue.GetDefaultValue(
						this.type.TypeDeclaration));
				}
			}
			
			// Without the LoadValue flag, the created value is discarded, as for a creation used
			// as a statement.
			if ((type & ExpressionInstructionsType.LoadValue) == 0)
				instructions.Add(InstructionCode.Pop);
		}
	}
}
