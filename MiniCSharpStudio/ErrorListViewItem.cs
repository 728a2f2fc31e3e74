/*
 * Turns one compiler error into a list row. The icon is chosen by IsWarning, then sub-items follow
 * in column order: code, message, file, line and column.
 */
using System;

using System.Windows.Forms;
using MiniCSharpInterpreter;

namespace MiniCSharpStudio
{
	/// <summary>
	/// A ListViewItem derived control, representing a compiler error. It
	/// is used by ErrorListView.
	/// </summary>
	internal class ErrorListViewItem : System.Windows.Forms.ListViewItem
	{
		private MiniCSharpInterpreter.CompilerError error;

		public ErrorListViewItem(MiniCSharpInterpreter.CompilerError error)
		{
			this.error = error;

			this.ImageIndex = ((this.error.IsWarning) ? 1 : 0);
			// An error code of 7 is shown as MCS0007.
			this.SubItems.Add( String.Format("MCS{0}", ((int)error.Code).ToString("0000")) );
			this.SubItems.Add( error.Message );
			this.SubItems.Add( error.File );
		
			// Without a file, line and column stay blank so the row still fills every column.
			if (error.File == null || error.File == "")
			{
				this.SubItems.Add("");
				this.SubItems.Add("");
			}
			else
			{
				this.SubItems.Add( error.Position.Line.ToString() );
				this.SubItems.Add( error.Position.Column.ToString() );
			}

		}

		public MiniCSharpInterpreter.CompilerError Error
		{
			get{return this.error;}
		}
	}
}
