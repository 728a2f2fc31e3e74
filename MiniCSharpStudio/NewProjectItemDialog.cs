/*
 * Asks for the file name of a new project item in a fixed-size box centred on its owner. The
 * caller sets ItemName, shows the form and reads ItemName back. OK and Cancel close it with the
 * matching DialogResult, and Enter and Esc press them through AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace MiniCSharpStudio
{
	/// <summary>
	/// Project - Add new file: the file name of the new project item.
	/// </summary>
	internal class NewProjectItemDialog : System.Windows.Forms.Form
	{
		#region Private controls
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		#endregion

		#region Constructor
		public NewProjectItemDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties
		/// <summary>
		/// The caret is put before the text, so that a name typed goes in front of a preset
		/// extension.
		/// </summary>
		public string ItemName
		{
			get { return nameTextBox.Text; }
			set
			{
				nameTextBox.Text = value;
				nameTextBox.Select(0, 0);
			}
		}
		#endregion

		#region Initialization
		private void InitializeComponent()
		{
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(12, 15);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "&File name:";
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(90, 12);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(322, 20);
			this.nameTextBox.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(256, 46);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(337, 46);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// NewProjectItemDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(424, 81);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewProjectItemDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add New File";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
