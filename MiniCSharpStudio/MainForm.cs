/*
 * Hosts the environment control filling the whole form and ties closing the form to quitting the
 * environment. Closing the form calls Quit and cancels the close when it returns false. When the
 * environment quits by itself, closingByMe is cleared first, so the close it triggers skips a
 * second Quit call.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using DTEnv;
using MiniCSharpInterpreter;

namespace MiniCSharpStudio
{
	/// <summary>
	/// Form that comprises an user interface of the DTE. It is a Windows 
	/// form derived class which is never used to be drawn, but only for 
	/// hosting MiniCSharpDTE object.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region Required designer variable.
		private System.ComponentModel.IContainer components;
		private MiniCSharpDTE DTE;

		#endregion


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Initialization
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.DTE = new MiniCSharpDTE();
			this.SuspendLayout();
			// 
			// DTE
			// 
			this.DTE.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DTE.Location = new System.Drawing.Point(0, 0);
			this.DTE.MainForm = null;
			this.DTE.Name = "DTE";
			this.DTE.Size = new System.Drawing.Size(714, 442);
			this.DTE.TabIndex = 0;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(714, 442);
			this.Controls.Add(this.DTE);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DoMainFromClosing);
			this.ResumeLayout(false);

		}
		#endregion

		#region Constructor
		public MainForm()
		{
			InitializeComponent();

			DTE.Quited += new EventHandler(DTEQuited);
			DTE.Initialize();

			this.Text = DTE.Caption;
		}
		#endregion

		#region Event handlers
		public bool closingByMe = true;

		private void DTEQuited(object sender, System.EventArgs e)
		{
			closingByMe = false;
			Close();
		}

		private void DoMainFromClosing(object sender, FormClosingEventArgs e)
		{
			if (closingByMe)
			{
				bool proceed = DTE.Quit();
				if(!proceed)
				{
					e.Cancel = true;
				}
			}
			// Reset after every close attempt so that the next close started from the form again
			// asks the environment.
			closingByMe=true;
		}
		#endregion

		#region Exception handling methods
		internal void ShowOnExceptionMessageDialog(System.Exception e)
		{
			// Exceptions of any other type show no dialog.
			if(e is DTEnv.DTEException)
			{
				MessageBox.Show(this, e.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		#endregion
	}
}
