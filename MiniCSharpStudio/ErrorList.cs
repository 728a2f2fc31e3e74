using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MiniCSharpInterpreter;

namespace MiniCSharpStudio
{
	/// <summary>
	/// A class for keeping a list of compiler errors.
	/// </summary>
	internal class ErrorList
	{
		#region Events
		public event CompilerErrorEventHandler ErrorAdded;
		public event CompilerErrorEventHandler ErrorRemoved;
		#endregion

		#region Private fields
		private MiniCSharpDTE dte;
		private List<CompilerError> list;
		#endregion

		#region Constructor
		public ErrorList(MiniCSharpDTE dte)
		{
			this.dte = dte;
			list = new List<CompilerError>();
		}
		#endregion

		/// <summary>
		/// Clears a list of compiler errors.
		/// </summary>
		public void Clear()
		{
			// Removes one error at a time and raises ErrorRemoved for each after it has left the
			// list, so listeners such as ErrorListView can drop their matching items.
			while(list.Count>0)
			{
				CompilerError error = list[0];
				list.RemoveAt(0);

				if(ErrorRemoved !=null)
				{
					ErrorRemoved(error);
				}
			}
		}

		/// <summary>
		/// Gets a number of compiler errors/warnings in the error list.
		/// </summary>
		public int Count
		{
			get{return list.Count;}
		}

		/// <summary>
		/// Adds a compiler error in the list.
		/// </summary>
		/// <param name="error">A compiler error to be added</param>
		public void Add(CompilerError error)
		{
			// Duplicates are not checked; an error added twice is stored and announced twice.
			list.Add(error);

			if(ErrorAdded != null)
			{
				ErrorAdded(error);
			}
		}
	}
}
