/*
 * Shared base for members with executable code, such as methods and constructors. It holds their
 * parameters, body, local declarations and compiled instruction sequence. Locals and temporaries
 * register here to receive consecutive slot indexes. After analysis,
 * CheckLocalDeclarationsOnReturn reports out parameters that are never assigned and locals that
 * are never used. GenerateInstructions compiles the body so that every return statement jumps to a
 * single label, followed by one Return instruction.
 */
using System;
using System.Collections.Generic;
namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Used for constructors, methods etc.
	/// ClassMemberDeclarationNode is abstract.
	/// </summary>
	[Serializable]
	internal class FunctionMemberNode : ClassMemberDeclarationNode
	{
		protected List<FormalParameterNode> formalParameters;
		[NonSerialized] protected BlockStatementNode body;
		[NonSerialized] protected SymbolTable symbolTable;  // for parameters
		/// <summary>
		/// Serves as the next free slot index; it ends up equal to the number of locals plus
		/// temporaries registered.
		/// </summary>
		protected int localVariablesCount;
		/// <summary>
		/// Collects locals and parameters for the definite-assignment and usage checks during
		/// analysis; it is not serialized.
		/// </summary>
		[NonSerialized] private List<ILocalDeclaration> localsAndParams;
        private InstructionSequence instructions;

        public FunctionMemberNode(string name, TypeReferenceNode type,
            DeclarationType declarationType)
            : base(name, type, declarationType)
        {
            this.instructions = new InstructionSequence(this);
            this.localsAndParams = new List<ILocalDeclaration>();
        }

		public List<FormalParameterNode> FormalParameters
		{
			get { return formalParameters; }
		}

		public BlockStatementNode Body
		{
			get { return body; }
		}
		
		public InstructionSequence Instructions
		{
			get { return instructions; }
		}

		public int LocalVariablesCount 
		{
			get { return localVariablesCount; }
		}

		public List<ILocalDeclaration> LocalDeclarations
		{
			get { return localsAndParams; }
		}

		/// <summary>
		/// True only when the last formal parameter is a parameter array; an empty parameter list
		/// gives false.
		/// </summary>
		public bool HasParameterArray
		{
			get
			{
				List<FormalParameterNode> parameters = this.FormalParameters;
				return parameters.Count > 0 && parameters[parameters.Count-1].ParameterType ==
					FormalParameterType.ParameterArray;
			}
		}
		
		public void AddLocalVariable(LocalVariableDeclarationNode localVariableDeclarationNode)
		{
			// Slots are handed out in registration order: a first local gets 0, and a temporary
			// registered next gets 1.
			localVariableDeclarationNode.Index = localVariablesCount;
			localVariablesCount++;
		}
		
		public void AddLocalVariable(TempVariable tempVar)
		{
			tempVar.Index = localVariablesCount;
			localVariablesCount++;
		}
		
		/// <summary>
		/// Out parameters must end in the Assigned state; locals never read get a warning-style
		/// error that depends on whether they were ever written.
		/// </summary>
		public void CheckLocalDeclarationsOnReturn()
		{
			foreach (ILocalDeclaration dec in LocalDeclarations)
			{
				FormalParameterNode paramDec = dec as FormalParameterNode;
				if (paramDec != null)
				{
					if (paramDec.Modifier == ParameterModifier.Out
						&& paramDec.DefiniteAssignmentState != DefiniteAssignmentState.Assigned)
					{
						this.AddError(paramDec.Position, 
							CompilerErrorCode.TheOutParameterMustBeAssignedTo, paramDec.Name);
					}
				}
				else
				{
					LocalDeclarationNode localDec = dec as LocalDeclarationNode;
					if (localDec != null)
					{
						if (!localDec.ValueEverUsed)
						{
							if (localDec.EverAssigned)
								this.AddError(localDec.Position, 
									CompilerErrorCode.TheVariableIsAssignedButItsValieIsNeverUsed, localDec);
							else
								this.AddError(localDec.Position, 
									CompilerErrorCode.TheVariableIsDeclaredButNeverUsed,
									localDec);
						}
					}
				}
			}
		}
		
		public virtual void GenerateInstructions()
		{
			if (!erroneous)
			{
				if (Body != null)
				{
					// Return statements branch to this label, which is placed right after the
					// body, so all exits share the trailing Return.
					InstructionLabel returnLabel = Instructions.CreateLabel();
					Instructions.ReturnLabel = returnLabel;
					Body.GenerateInstructions(Instructions);
					Instructions.PlaceLabel(returnLabel);
				}
				else if (MiniCSharpCompiler.CurrentCompiler.SpecialMode)
				{
					// this IS a call to the runtime system
					Instructions.Add(InstructionCode.Custom, this.ToString());
				}
			}
			// The Return is appended in every case, so even an erroneous member or one without a
			// body gets a sequence that ends properly.
			Instructions.Add(InstructionCode.Return);
		}
	}
}
