using System;
using System.Windows.Forms;

using MiniCSharpInterpreter;

namespace MiniCSharpStudio
{
	/// <summary>
	/// A EventArgs generated when the user activates a compiler error 
	/// in the user interface.
	/// </summary>
	public class ErrorAccessEventArgs : EventArgs
	{
		MiniCSharpInterpreter.CompilerError error;

		/// <summary>
		/// Carries the same CompilerError instance held by the activated list item.
		/// </summary>
		public ErrorAccessEventArgs(MiniCSharpInterpreter.CompilerError error)
		{
			this.error = error;
		}

		public MiniCSharpInterpreter.CompilerError CompilerError
		{
			get{return this.error;}
		}
	}
}
