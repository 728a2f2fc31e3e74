/*
 * Shows a given text in a read-only, monospaced, non-wrapping box that fills the resizable window
 * and has both scroll bars.
 */
using System;
using System.Windows.Forms;

namespace MiniCSharpStudio
{
	/// <summary>
	/// Debug - Disassembly: a window showing a text (the code files and the compiled
	/// instructions) in a read-only, scrollable text box.
	/// </summary>
	internal class TextBoxDialog : System.Windows.Forms.Form
	{
		#region Private controls
		private System.Windows.Forms.TextBox textBox;
		#endregion

		#region Constructor
		public TextBoxDialog(string text)
		{
			InitializeComponent();
			this.textBox.Text = text;
			// Puts the caret at the start with nothing selected.
			this.textBox.Select(0, 0);
		}
		#endregion

		#region Initialization
		private void InitializeComponent()
		{
			this.textBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.BackColor = System.Drawing.SystemColors.Window;
			this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.MaxLength = 0;
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.ReadOnly = true;
			this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox.Size = new System.Drawing.Size(632, 446);
			this.textBox.TabIndex = 0;
			this.textBox.WordWrap = false;
			// 
			// TextBoxDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(632, 446);
			this.Controls.Add(this.textBox);
			this.Name = "TextBoxDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Disassembly";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
