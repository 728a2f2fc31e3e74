/*
 * Edits the program's command line arguments as one line of text. The caller fills
 * CommandLineArguments, shows the form and reads the property back after OK. Enter and Esc press
 * OK and Cancel through AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace MiniCSharpStudio
{
	/// <summary>
	/// Project - Program arguments: the command line arguments the program is run with.
	/// </summary>
	internal class ProjectPropertiesDialog : System.Windows.Forms.Form
	{
		#region Private controls
		private System.Windows.Forms.Label argumentsLabel;
		private System.Windows.Forms.TextBox argumentsTextBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		#endregion

		#region Constructor
		public ProjectPropertiesDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties
		public string CommandLineArguments
		{
			// Returns the text exactly as typed, with no trimming or splitting.
			get { return argumentsTextBox.Text; }
			set { argumentsTextBox.Text = value; }
		}
		#endregion

		#region Initialization
		private void InitializeComponent()
		{
			this.argumentsLabel = new System.Windows.Forms.Label();
			this.argumentsTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// argumentsLabel
			// 
			this.argumentsLabel.AutoSize = true;
			this.argumentsLabel.Location = new System.Drawing.Point(12, 12);
			this.argumentsLabel.Name = "argumentsLabel";
			this.argumentsLabel.TabIndex = 0;
			this.argumentsLabel.Text = "&Command line arguments:";
			// 
			// argumentsTextBox
			// 
			this.argumentsTextBox.Location = new System.Drawing.Point(12, 30);
			this.argumentsTextBox.Name = "argumentsTextBox";
			this.argumentsTextBox.Size = new System.Drawing.Size(400, 20);
			this.argumentsTextBox.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(256, 64);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(337, 64);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// ProjectPropertiesDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(424, 99);
			this.Controls.Add(this.argumentsLabel);
			this.Controls.Add(this.argumentsTextBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProjectPropertiesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Program Arguments";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
