/*
 * Collects compiler errors and warnings in arrival order and stamps each new entry with the
 * current file name. Errors are counted separately from warnings, and every added entry raises
 * ErrorAdded. Callers set CurrentFileName before adding the entries for a file.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace MiniCSharpInterpreter
{
	/// <summary>
	/// Represents a list of compiler errors occured during compilation.
	/// </summary>
	public class CompilerErrorList : IEnumerable<CompilerError>
	{
		//Event.
		private CompilerErrorEventHandler errorAdded;
		
		//Constructor.
		public CompilerErrorList()
		{
			list = new List<CompilerError>();
		}

		private List<CompilerError> list;
		/// <summary>
		/// Counts only non-warning entries; the rest of the list are warnings.
		/// </summary>
		private int errorCount;
		private string currentFileName;

		public bool Erroneus
		{
			get
			{
				return errorCount > 0;
			}
		}

		public string CurrentFileName
		{
			get
			{
				return currentFileName;
			}
			set
			{
				currentFileName = value;
			}
		}

		public CompilerError LastError
		{
			get
			{
				return (list.Count > 0) ? list[list.Count - 1] : null;
			}
		}

		public int ErrorCount
		{
			get
			{
				return errorCount;
			}
		}

		public int WarningCount
		{
			get
			{
				// E.g. five entries of which two are errors give three warnings.
				return list.Count - errorCount;
			}
		}

		public int TotalCount
		{
			get
			{
				return list.Count;
			}
		}

		private CompilerError Add(CompilerError error)
		{
			if (!error.IsWarning)
			{
				errorCount++;
			}
			list.Add(error);
			if (errorAdded != null)
			{
				errorAdded(error);
			}
			return error;
		}

		public CompilerError Add(Position pos, CompilerErrorCode code, params object[] args)
		{
			return Add(new CompilerError(pos, currentFileName, code, args));
		}

		public CompilerError Add(CompilerErrorCode code, params object[] args)
		{
			// Uses a default Position for errors that are not tied to a source location.
			return Add(new CompilerError(new Position(), currentFileName, code, args));
		}

		public void Clear()
		{
			list.Clear();
			// Resets the entries and the count but keeps the file name and the event subscribers.
			errorCount = 0;
		}

		public void AddRange(IEnumerable<CompilerError> errors)
		{
			foreach (CompilerError error in errors)
			{
				// Each entry goes through Add, so the counts and ErrorAdded update; the entries
				// keep their own file names.
				Add(error);
			}
		}

		public CompilerError[] ToArray()
		{
			return list.ToArray();
		}

		public void Sort()
		{
			// Sorts in place by CompilerError's default comparison; the counts do not change.
			list.Sort();
		}

		public event CompilerErrorEventHandler ErrorAdded
		{
			add
			{
				errorAdded += value;
			}
			remove
			{
				errorAdded -= value;
			}
		}

		#region IEnumerable<Error> Members

		public IEnumerator<CompilerError> GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion

	}
}
