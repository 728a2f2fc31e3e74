namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A node that represents a method header in a method declaration.
	/// </summary>
	internal class MethodHeaderNode : ProgramNode
	{
		//Constructor.
		public MethodHeaderNode(ProgramNode returnType, string name, ListNode formalParameters)
		{
			// The cast fails unless the parser supplies a TypeReferenceNode as the return type.
			this.returnType = (TypeReferenceNode)returnType;
			this.name = name;
			this.formalParameters = formalParameters;
		}

		private string name;
		private ListNode formalParameters;
		private TypeReferenceNode returnType;

		public string Name
		{
			get
			{
				return name;
			}
		}

		public TypeReferenceNode ReturnType
		{
			get
			{
				return returnType;
			}
		}

		public ListNode FormalParameters
		{
			get
			{
				return formalParameters;
			}
		}
	}
}
