namespace DTEnv
{
	partial class DocumentOrToolWindowsFrame
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabStripControl = new TabStrip.TabStripControl();
			this.windowPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// tabStripControl
			// 
			this.tabStripControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabStripControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(243)))), ((int)(((byte)(233)))));
			this.tabStripControl.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tabStripControl.Location = new System.Drawing.Point(1, 1);
			this.tabStripControl.MaximumItemLength = 700;
			this.tabStripControl.MinimumItemLength = 40;
			this.tabStripControl.Name = "tabStripControl";
			this.tabStripControl.SelectedIndex = -1;
			this.tabStripControl.Size = new System.Drawing.Size(689, 21);
			this.tabStripControl.TabDisplayStyle = TabStrip.TabDisplayStyle.TextOnly;
			this.tabStripControl.TabIndex = 2;
			this.tabStripControl.TabOrientation = TabStrip.TabOrientation.FromUpToDown;
			this.tabStripControl.TabsStyle = TabStrip.TabStripStyle.MoveTabs;
			this.tabStripControl.TabTextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
			this.tabStripControl.AfterSelect += new System.EventHandler(this.DoTabStripControlAfterSelect);
			this.tabStripControl.CloseButtonClick += new System.EventHandler(this.DoCloseButtonClick);
			// 
			// windowPanel
			// 
			this.windowPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.windowPanel.BackColor = System.Drawing.SystemColors.Control;
			this.windowPanel.Location = new System.Drawing.Point(2, 24);
			this.windowPanel.Name = "windowPanel";
			this.windowPanel.Size = new System.Drawing.Size(687, 477);
			this.windowPanel.TabIndex = 3;
			// 
			// DocumentOrToolWindowsFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.windowPanel);
			this.Controls.Add(this.tabStripControl);
			this.Name = "DocumentOrToolWindowsFrame";
			this.Size = new System.Drawing.Size(691, 503);
			this.ResumeLayout(false);

		}

		#endregion

		private TabStrip.TabStripControl tabStripControl;
		private System.Windows.Forms.Panel windowPanel;
	}
}
