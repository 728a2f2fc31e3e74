/*
 * Maps type names to their declarations in a Hashtable. Insert keeps the first declaration for a
 * name and returns false on a duplicate without replacing it; a newly inserted enum also gets its
 * operators registered. GetType returns null for an unknown name, and enumeration yields
 * declarations in no set order.
 */
using System.Collections;

namespace MiniCSharpInterpreter
{
	internal class TypeTable : IEnumerable
	{
		private Hashtable hashTable;

		public TypeTable()
		{
			hashTable = new Hashtable();
		}

		public bool Insert(TypeDeclarationNode type)
		{
			if (!hashTable.ContainsKey(type.Name))
			{
				hashTable.Add(type.Name, type);
				if (type is EnumDeclarationNode)
				{
					PredefinedOperators.AddOperatorsForEnum((EnumDeclarationNode)type);
				}
				return true;
			}
			else
				return false;
		}

		public TypeDeclarationNode GetType(string name)
		{
			return (TypeDeclarationNode)hashTable[name];
		}

		public void Clear()
		{
			hashTable.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			foreach (DictionaryEntry entry in hashTable)
				yield return entry.Value;
		}
	}
}
