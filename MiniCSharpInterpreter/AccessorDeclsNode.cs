/*
 * Sorts up to two parsed accessor nodes into a get slot and a set slot by their AccessorType, so
 * readers use GetAccessor and SetAccessor without caring which accessor came first in the source.
 */
namespace MiniCSharpInterpreter
{
	/// <summary>
	/// A node which represents accesor declarations used in a property declaration.
	/// </summary>
	internal class AccessorDeclsNode : ProgramNode
	{
		//Constructor.
		public AccessorDeclsNode(ProgramNode first, ProgramNode second) 
		{
			// An argument that is null or is not a PropertyAccessorDeclarationNode becomes null
			// here and is skipped below.
			PropertyAccessorDeclarationNode firstAccessor =
				first as PropertyAccessorDeclarationNode;
			PropertyAccessorDeclarationNode secondAccessor =
				second as PropertyAccessorDeclarationNode;
			if (firstAccessor != null)
			{
				if (firstAccessor.AccessorType == PropertyAccessorType.Get)
				{
					getAccessor = firstAccessor;
				}
				else
				{
					// Any accessor kind other than Get is stored as the set accessor.
					setAccessor = firstAccessor;
				}
			}
			// The second accessor is checked after the first, so if both are the same kind the
			// second one takes the slot.
			if (secondAccessor != null)
			{
				if (secondAccessor.AccessorType == PropertyAccessorType.Get)
				{
					getAccessor = secondAccessor;
				}
				else
				{
					setAccessor = secondAccessor;
				}
			}
		}

		private PropertyAccessorDeclarationNode getAccessor;
		private PropertyAccessorDeclarationNode setAccessor;

		public PropertyAccessorDeclarationNode GetAccessor
		{
			get
			{
				return getAccessor;
			}
		}

		public PropertyAccessorDeclarationNode SetAccessor
		{
			get
			{
				return setAccessor;
			}
		}
	}
}
