/*
 * Collects a project name, a target directory and a create-folder choice, which the caller reads
 * through the three properties. The directory box starts at the user's Personal folder and can be
 * filled from a folder browser, and the check box starts checked. The dialog checks none of the
 * values: OK closes it with whatever text is entered, even empty text.
 */
using System;
using System.Windows.Forms;

namespace MiniCSharpStudio
{
	/// <summary>
	/// File - New project: the name of the new project, the directory it goes to and whether a
	/// folder named after the project is made there.
	/// </summary>
	internal class NewProjectDialog : System.Windows.Forms.Form
	{
		#region Private controls
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.Label directoryLabel;
		private System.Windows.Forms.TextBox directoryTextBox;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.CheckBox createFolderCheckBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		#endregion

		#region Constructor
		public NewProjectDialog()
		{
			InitializeComponent();
			this.directoryTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}
		#endregion

		#region Properties
		public string ProjectName
		{
			get { return nameTextBox.Text; }
			set { nameTextBox.Text = value; }
		}

		public string Directory
		{
			get { return directoryTextBox.Text; }
			set { directoryTextBox.Text = value; }
		}

		public bool CreateFolderForProject
		{
			get { return createFolderCheckBox.Checked; }
			set { createFolderCheckBox.Checked = value; }
		}
		#endregion

		#region Event handlers
		private void browseButton_Click(object sender, EventArgs e)
		{
			// Seeds the browser with the typed path so it opens there; on Cancel the text box
			// keeps its text.
			folderBrowserDialog.SelectedPath = directoryTextBox.Text;
			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				directoryTextBox.Text = folderBrowserDialog.SelectedPath;
			}
		}
		#endregion

		#region Initialization
		private void InitializeComponent()
		{
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.directoryLabel = new System.Windows.Forms.Label();
			this.directoryTextBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.createFolderCheckBox = new System.Windows.Forms.CheckBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(12, 15);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "&Name:";
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(90, 12);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(322, 20);
			this.nameTextBox.TabIndex = 1;
			// 
			// directoryLabel
			// 
			this.directoryLabel.AutoSize = true;
			this.directoryLabel.Location = new System.Drawing.Point(12, 41);
			this.directoryLabel.Name = "directoryLabel";
			this.directoryLabel.TabIndex = 2;
			this.directoryLabel.Text = "&Location:";
			// 
			// directoryTextBox
			// 
			this.directoryTextBox.Location = new System.Drawing.Point(90, 38);
			this.directoryTextBox.Name = "directoryTextBox";
			this.directoryTextBox.Size = new System.Drawing.Size(241, 20);
			this.directoryTextBox.TabIndex = 3;
			// 
			// browseButton
			// 
			this.browseButton.Location = new System.Drawing.Point(337, 36);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(75, 23);
			this.browseButton.TabIndex = 4;
			this.browseButton.Text = "&Browse...";
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// createFolderCheckBox
			// 
			this.createFolderCheckBox.AutoSize = true;
			this.createFolderCheckBox.Checked = true;
			this.createFolderCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.createFolderCheckBox.Location = new System.Drawing.Point(90, 66);
			this.createFolderCheckBox.Name = "createFolderCheckBox";
			this.createFolderCheckBox.TabIndex = 5;
			this.createFolderCheckBox.Text = "&Create directory for project";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(256, 100);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 6;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(337, 100);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "Cancel";
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = "Location of the new project";
			// 
			// NewProjectDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(424, 135);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.directoryLabel);
			this.Controls.Add(this.directoryTextBox);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.createFolderCheckBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewProjectDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Project";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
