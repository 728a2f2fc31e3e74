/*
 * Models nested scopes. Each table maps names to declarations and registers itself with its parent
 * on construction. GetSymbol walks outward through the parents, and GetSymbolFromChildScopes
 * searches downward through the descendants. Names are unique only within one table, so an inner
 * scope may repeat a name declared further out.
 */
using System.Collections;
using System.Collections.Generic;

namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents a table of symbols declared in a scope.
	/// </summary>
	internal class SymbolTable
	{
		//Constructor.
		public SymbolTable(SymbolTable parent)
		{
			childTables = new List<SymbolTable>();
			this.parent = parent;
			if (this.parent != null)
			{
				this.parent.childTables.Add(this);
			}
			hashTable = new Hashtable();
		}

		private Hashtable hashTable;
		private SymbolTable parent;
		private List<SymbolTable> childTables;

		public bool Insert(INamedDeclaration symbol)
		{
			// A second declaration of the same name in this scope returns false and leaves the
			// first one in place.
			if (!hashTable.ContainsKey(symbol.Name))
			{
				hashTable.Add(symbol.Name, symbol);
				return true;
			}
			else
			{
				return false;
			}
		}

		public INamedDeclaration GetSymbol(string name)
		{
			INamedDeclaration symbol = (INamedDeclaration)hashTable[name];
			if (symbol != null)
			{
				return symbol;
			}
			else
			{
				if (parent == null)
				{
					return null;
				}
				else
				{
					// The nearest scope wins, e.g. a local found here hides a same-named member in
					// a parent table.
					return parent.GetSymbol(name);
				}
			}
		}

		public SymbolTable Parent
		{
			get
			{
				return parent;
			}
		}

		/// <summary>
		/// All direct children are checked before any deeper scope, and this table itself is not
		/// searched. When a name is declared in two children, the one registered first is returned.
		/// </summary>
		public INamedDeclaration GetSymbolFromChildScopes(string name)
		{
			//First search locally.
			foreach (SymbolTable table in childTables)
			{
				object local = table.hashTable[name];
				if (local != null)
				{
					return (INamedDeclaration)local;
				}
			}
			//Then search inside the tables defined there.
			foreach (SymbolTable table in childTables)
			{
				INamedDeclaration symbol = table.GetSymbolFromChildScopes(name);
				if (symbol != null)
				{
					return symbol;
				}
			}
			return null;
		}

	}
}
