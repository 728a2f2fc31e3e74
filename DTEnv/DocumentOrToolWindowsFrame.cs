/*
 * Hosts several ConcreteWindow controls in one panel and shows one at a time, with a tab strip
 * item bound to each window. AddWindow, RemoveWindow and SelectWindow keep the base window list,
 * the panel's child controls and the tab items in step, while visibleWindow records which control
 * is shown. The selecting flag stops the tab strip's AfterSelect handler from re-activating
 * windows while the frame changes the selection itself. With no windows the tab strip and panel
 * are hidden and the background darkens. Clicks re-activate the shown window, and a right click on
 * the tab strip opens a context menu chosen by window kind.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DTEnv
{
	internal partial class DocumentOrToolWindowsFrame : WindowsFrame
	{
		/// <summary>
		/// True while this class changes the tab selection itself; DoTabStripControlAfterSelect
		/// returns early then, so the frame's own changes are not treated as a user choosing a tab.
		/// </summary>
		private bool selecting;

		public DocumentOrToolWindowsFrame()
		{
			this.InitializeComponent();

			// Starts in the empty state; the first AddWindow undoes all three settings.
			this.tabStripControl.Visible = false;
			this.windowPanel.Visible = false;
			this.BackColor = SystemColors.ControlDark;

			this.tabStripControl.MouseDown += this.DoControlsMouseDown;
			this.tabStripControl.MouseUp += this.DoControlsMouseUp;
		}

		public bool Visible
		{
			get
			{
				return true;
			}
			set
			{

			}
		}

		public override bool AddWindow(ConcreteWindow win)
		{
			// If the base class refuses the window, nothing here is touched.
			if (!base.AddWindow(win))
			{
				return false;
			}
			
			// do window stuff
			this.windowPanel.Controls.Add(win.Control);
			win.CaptionChanged += this.WindowCaptionChanged;
			// Each control fills the panel but starts hidden; only SelectWindow makes one visible.
			win.Control.Visible = false;
			win.Control.Dock = DockStyle.Fill;
			win.Control.MouseDown += this.DoControlsMouseDown;
			

			// add tabstrip item
			this.tabStripControl.Items.Add(new TabStrip.TabStripItem(win.Caption, win));
			this.tabStripControl.Visible = true;
			this.windowPanel.Visible = true;
			this.BackColor = SystemColors.Control;

			// The first window is shown at once; later ones only get a tab until selected.
			if (this.WindowsCount == 1)
			{
				this.SelectWindow(win);
			}

			// do event
			this.OnWindowAdded();

			return true;
		}

		public override bool RemoveWindow(ConcreteWindow win)
		{
			// Set before anything changes so the AfterSelect handler ignores selection changes
			// caused by removing the tab.
			this.selecting = true;

			// Index taken before removal so the window now occupying that position can be
			// activated afterwards.
			int indexInList = this.windows.IndexOf(win);

			if (!base.RemoveWindow(win))
			{
				this.selecting = false;
				return false;
			}

			win.CaptionChanged -= this.WindowCaptionChanged;
			win.Control.MouseDown -= this.DoControlsMouseDown;
			this.windowPanel.Controls.Remove(win.Control);

			TabStrip.TabStripItem item = null;
			foreach (TabStrip.TabStripItem tab in this.tabStripControl.Items)
			{
				if (tab.BoundObject == win)
				{
					item = tab;
				}
			}

			this.tabStripControl.Items.Remove(item);

			this.OnWindowRemoved();
			this.selecting = false;

			if (win == this.visibleWindow)
			{
				// Example: windows A, B, C with B shown at index 1; after removal the count is 2
				// and min(1, 1) = 1 activates C. Removing the only window gives min(-1, 0) = -1,
				// so nothing is activated.
				int newIndex = Math.Min(this.WindowsCount - 1, indexInList);
				if (newIndex > -1)
				{
					this.windows[newIndex].Activate();
				}
			}

			if (this.WindowsCount == 0)
			{
				this.tabStripControl.Visible = false;
				this.windowPanel.Visible = false;
				this.BackColor = SystemColors.ControlDark;
				this.visibleWindow = null;
			}

			return true;
		}

		public override void SelectWindow(ConcreteWindow win)
		{
			if (win == this.visibleWindow)
			{
				return; // else endless input loop
			}

			this.selecting = true;

			win.Control.Visible = true;

			int i = 0;
			foreach (TabStrip.TabStripItem item in this.tabStripControl.Items)
			{
				if (item.BoundObject == win)
				{
					// Assigns the tab index only when it differs from the current selection.
					if (i != this.tabStripControl.SelectedIndex)
					{
						this.tabStripControl.SelectedIndex = i;
					}
					break;
				}
				i++;
			}

			if (this.visibleWindow != null)
			{
				this.visibleWindow.Control.Visible = false;
			}

			this.visibleWindow = win;
			this.selecting = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The one-pixel dark border is drawn only while windows are present, matching the
			// lighter background set then.
			if (this.windows.Count > 0)
			{
				e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, this.Width - 1, this.Height - 1);
			}
		}

		/// <summary>
		/// Retitles every tab bound to the window with its combined caption.
		/// </summary>
		private void WindowCaptionChanged(Window win)
		{
			foreach (TabStrip.TabStripItem item in this.tabStripControl.Items)
			{
				if (item.BoundObject == win)
				{
					item.Text = win.Caption;
				}
			}
		}

		private void DoTabStripControlAfterSelect(object sender, System.EventArgs e)
		{
			// Skips selections made by this frame; only a user's tab choice activates the bound
			// window.
			if (this.selecting)
			{
				return;
			}

			if (this.tabStripControl.SelectedItem != null)
			{
				Window selectedWindow = (Window)this.tabStripControl.SelectedItem.BoundObject;
				selectedWindow.Activate();
			}
		}

		private void DoCloseButtonClick(object sender, System.EventArgs e)
		{
			if (this.tabStripControl.SelectedItem != null)
			{
				Window selectedWindow = (Window)this.tabStripControl.SelectedItem.BoundObject;
				// Prompt lets the window ask about unsaved changes before closing.
				selectedWindow.Close(DTEnv.SaveChanges.Prompt);
			}
		}

		/// <summary>
		/// A press on the tab strip or any hosted control re-activates the currently shown window.
		/// </summary>
		private void DoControlsMouseDown(object sender, MouseEventArgs e)
		{
			if (this.visibleWindow != null)
			{
				this.visibleWindow.Activate();
			}
		}

		private void DoControlsMouseUp(object sender, MouseEventArgs e)
		{
			// Only wired to the tab strip, so the menu appears at the click point relative to the
			// tab strip; DocumentWindow gets the document menu and every other window the tool
			// window menu.
			if (e.Button == MouseButtons.Right)
			{
				// let winContxt show
				if (this.visibleWindow is DocumentWindow)
				{
					((ContextMenuStrip)this.dte.ActionBars["DocumentWindowContextMenu"]).Show((Control)sender, new System.Drawing.Point(e.X, e.Y));
				}
				else
				{
					((ContextMenuStrip)this.dte.ActionBars["ToolWindowContextMenu"]).Show((Control)sender, new System.Drawing.Point(e.X, e.Y));
				}
			}
		}
	}
}
