/*
 * Carries a parsed constructor header, holding its name, formal parameter list and constructor
 * initializer, for later stages to read through read-only properties.
 */
namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A node that represents a constructor declarator in a constructor declaration.
	/// </summary>
	internal class ConstructorDeclaratorNode : ProgramNode
	{
		//Constructor.
		public ConstructorDeclaratorNode(string name, ListNode formalParameters,
			ConstructorInitializerNode constructorInitializer)
		{
			this.name = name;
			this.formalParameters = formalParameters;
			// The nodes are stored as passed; nothing here checks them.
			this.constructorInitializer = constructorInitializer;
		}

		private ConstructorInitializerNode constructorInitializer;
		private string name;
		private ListNode formalParameters;

		public string Name
		{
			get
			{
				return name;
			}
		}

		public ListNode FormalParameters
		{
			get
			{
				return formalParameters;
			}
		}

		public ConstructorInitializerNode ConstructorInitializer
		{
			get
			{
				return constructorInitializer;
			}
		}
	}
}
