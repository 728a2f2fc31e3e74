/*
 * Shows a fixed-size About box that Enter or Escape closes through its single OK button.
 * InitializeComponent lays out the labels, and the constructor then replaces the placeholder
 * version text.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace MiniCSharpStudio
{
	/// <summary>
	/// Help - About: the product name, its version and the copyright, as the console compiler's
	/// banner gives them.
	/// </summary>
	internal class AboutDialog : System.Windows.Forms.Form
	{
		#region Private controls
		private System.Windows.Forms.Label productLabel;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.Label copyrightLabel;
		private System.Windows.Forms.Button okButton;
		#endregion

		#region Constructor
		public AboutDialog()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates versionLabel; the text shows the
			// executing assembly's version.
			this.versionLabel.Text = string.Format("Version {0}", Assembly.GetExecutingAssembly().GetName().Version);
		}
		#endregion

		#region Initialization
		private void InitializeComponent()
		{
			this.productLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.copyrightLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// productLabel
			// 
			this.productLabel.AutoSize = true;
			this.productLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.productLabel.Location = new System.Drawing.Point(12, 12);
			this.productLabel.Name = "productLabel";
			this.productLabel.TabIndex = 0;
			this.productLabel.Text = "MiniC# Studio";
			// 
			// versionLabel
			// 
			this.versionLabel.AutoSize = true;
			this.versionLabel.Location = new System.Drawing.Point(12, 44);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.TabIndex = 1;
			this.versionLabel.Text = "Version";
			// 
			// copyrightLabel
			// 
			this.copyrightLabel.AutoSize = true;
			this.copyrightLabel.Location = new System.Drawing.Point(12, 64);
			this.copyrightLabel.Name = "copyrightLabel";
			this.copyrightLabel.TabIndex = 2;
			this.copyrightLabel.Text = "Copyright (c) Jan Novak 2006.";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(217, 94);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			// 
			// AboutDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(304, 129);
			this.Controls.Add(this.productLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.copyrightLabel);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About MiniC# Studio";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
