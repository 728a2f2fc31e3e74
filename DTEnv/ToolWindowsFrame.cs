/*
 * Hosts tool windows in one panel: AddWindow places each window's control, hidden and docked to
 * fill, in the central panel and adds a bottom tab bound to that window. SelectWindow makes one
 * control visible, syncs the tab selection and caption label, and records it in the inherited
 * visibleWindow field. Tab clicks, focus entering a hosted control and the close button all act on
 * the window bound to a tab or on visibleWindow. RemoveWindow undoes AddWindow and activates a
 * neighbouring window, using the selecting flag to suppress tab-strip events during these changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TabStrip;

namespace DTEnv
{
    /// <summary>
    /// Hosts several tool windows in one panel; only the selected one is visible and a bottom tab
    /// strip switches between them.
    /// </summary>
    class ToolWindowsFrame:WindowsFrame
    {
        private IContainer components = null;
        private TabStripControl tabStripControl;
        private Panel panel2;
        private Button closeButton;
        private Label captionLabel;
        private Panel panel1;
        /// <summary>
        /// Set while the code itself changes the tab selection, so AfterSelect does not call
        /// Activate recursively.
        /// </summary>
        private bool selecting = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout totals 503 pixels high: a 16-pixel caption strip at the top, the content panel
        /// from y=18 with height 462 (ending at 480), and the 21-pixel tab strip docked at the
        /// bottom from y=482.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabStripControl=new TabStripControl();
            this.panel2 = new Panel();
            this.closeButton = new Button();
            this.captionLabel = new Label();
            this.panel1 = new Panel();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabStripControl
            // 
            this.tabStripControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(243)))), ((int)(((byte)(233)))));
            this.tabStripControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tabStripControl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tabStripControl.Location = new System.Drawing.Point(0, 482);
            this.tabStripControl.MaximumItemLength = 700;
            this.tabStripControl.MinimumItemLength = 18;
            this.tabStripControl.Name = "tabStripControl";
            this.tabStripControl.SelectedIndex = -1;
            this.tabStripControl.Size = new System.Drawing.Size(691, 21);
            this.tabStripControl.TabDisplayStyle = TabStrip.TabDisplayStyle.ImageBeforeText;
            this.tabStripControl.TabIndex = 0;
            this.tabStripControl.TabOrientation = TabStrip.TabOrientation.FromDownToUp;
            this.tabStripControl.TabsStyle = TabStrip.TabStripStyle.NarrowTabs;
            this.tabStripControl.TabTextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.tabStripControl.AfterSelect += new System.EventHandler(this.DoTabStripControlAfterSelect);
            // 
            // panel2
            // 
            this.panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel2.Controls.Add(this.closeButton);
            this.panel2.Controls.Add(this.captionLabel);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(691, 16);
            this.panel2.TabIndex = 6;
            // 
            // closeButton
            // 
            this.closeButton.Anchor =  AnchorStyles.Top | AnchorStyles.Right;
            this.closeButton.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.closeButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveCaption;
            this.closeButton.FlatAppearance.BorderSize = 0;
            this.closeButton.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ActiveCaption;
            this.closeButton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ActiveCaption;
            this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.closeButton.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.closeButton.Location = new System.Drawing.Point(675, 0);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(16, 16);
            this.closeButton.TabIndex = 8;
            this.closeButton.Text = "X";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.DoCloseButtonClick);            
            // 
            // captionLabel
            // 
            this.captionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.captionLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.captionLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.captionLabel.Location = new System.Drawing.Point(0, 0);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(675, 16);
            this.captionLabel.TabIndex = 6;
            this.captionLabel.Text = "Caption";
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel1.Location = new System.Drawing.Point(0, 18);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(691, 462);
            this.panel1.TabIndex = 7;
            // 
            // ToolWindowsFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(tabStripControl);
            this.Name = "ToolWindowsFrame";
            this.Size = new System.Drawing.Size(691, 503);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        

        public ToolWindowsFrame()
        {
            this.InitializeComponent();
            // A right click on the caption label or the tab strip opens the tool window context
            // menu.
            this.captionLabel.MouseUp+=new MouseEventHandler(DoControlsMouseUp);
            this.tabStripControl.MouseUp+=new MouseEventHandler(DoControlsMouseUp);
            
        }

        #region WindowsFrame overridden members

        /// <summary>
        /// Switches the caption bar and close button between active and inactive system colours.
        /// </summary>
        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                // The base state is set before the colours change, so Active reads back the new
                // value straight away.
                base.Active = value;
                if (value == true) 
                {
                    this.captionLabel.BackColor = SystemColors.ActiveCaption;
                    this.captionLabel.ForeColor = SystemColors.ActiveCaptionText;
                    this.closeButton.BackColor = SystemColors.ActiveCaption;
                    this.closeButton.ForeColor = SystemColors.ActiveCaptionText;
                }
                else 
                {
                    this.captionLabel.BackColor = SystemColors.InactiveCaption;
                    this.captionLabel.ForeColor = SystemColors.InactiveCaptionText;
                    this.closeButton.BackColor = SystemColors.InactiveCaption;
                    this.closeButton.ForeColor = SystemColors.InactiveCaptionText;
                }
            }
        }

        public override bool AddWindow(ConcreteWindow win)
        {
            // Only tool windows may be added; document windows throw.
            if (win is DocumentWindow) throw new ArgumentException("'win' must be ToolWindow");

            // When the base frame rejects the window, nothing here is changed and false is
            // returned.
            if (!base.AddWindow(win))
                return false;
            this.panel1.Controls.Add(win.Control);
            // Renaming the window keeps its tab text and, when it is visible, the caption label in
            // step.
            win.CaptionChanged+=new WindowEventHandler(WindowCaptionChanged);

            // Added windows start hidden; SelectWindow makes one visible.
            win.Control.Visible = false;
            win.Control.Dock = DockStyle.Fill;
            // Focus entering any hosted control activates the frame's visible window.
            win.Control.Enter+=new EventHandler(DoControlEnter);

            // The tab's BoundObject is the window itself; every handler here maps a tab back to
            // its window through it.
            TabStripItem tabitem = new TabStripItem(win.Caption, win);
            // Each picture is appended to the image list, and the tab keeps its index there.
            Image tabpic = ((ConcreteToolWindow)win).TabPicture;
            // The direct cast needs every added window to be a ConcreteToolWindow.
            if (tabpic != null)
            {
                this.tabStripControl.ImageList.Images.Add(tabpic);
                // With three images already in the list, the new picture gets index 3.
                tabitem.ImageIndex = this.tabStripControl.ImageList.Images.Count - 1;
            }
            else tabitem.ImageIndex = -1;
            this.tabStripControl.Items.Add(tabitem);
            // The first window added becomes the visible one straight away.
            if (WindowsCount == 1) SelectWindow(win);
            OnWindowAdded();

            return true;
        }

        void DoControlEnter(object sender, EventArgs e)
        {
            // Only the visible window's control is shown, so it is normally the one that received
            // focus.
            if (this.visibleWindow != null)
            {
                this.visibleWindow.Activate();
            }
        }

        public override bool RemoveWindow(ConcreteWindow win)
        {
            // The index is taken before the base removal, while the window is still in the list.
            selecting = true;
            int index = windows.IndexOf(win);
            // If the base removal fails, the flag is cleared before returning so later tab clicks
            // still work.
            if (!base.RemoveWindow(win))
            {
                selecting = false;
                return false;
            }
            win.CaptionChanged-=new WindowEventHandler(WindowCaptionChanged);
            win.Control.Enter-=new EventHandler(DoControlEnter);
            this.panel1.Controls.Remove(win.Control);

            TabStripItem windowTab = null;
            // The tab is found by its bound window, not by index.
            foreach (TabStripItem item in tabStripControl.Items)
            {
                if (item.BoundObject == win)
                {
                    windowTab = item;
                }
            }
            tabStripControl.Items.Remove(windowTab);
            // The flag is cleared only after the tab is gone, so its removal raises no activation.
            OnWindowRemoved();
            selecting = false;
            // When the visible window is removed, the one now at its index, or the last one, is
            // activated.
            if (win == visibleWindow)
            {
                // Example: removing index 2 of three windows leaves two, so Min(1, 2) = 1
                // activates the new last one; removing index 0 gives Min(1, 0) = 0, the former
                // second window.
                int selindex = Math.Min(WindowsCount-1, index);
                if (selindex > -1) 
                    this.windows[selindex].Activate();
            }

            if (WindowsCount==0) 
            {
                // With no windows left the reference is cleared, so a later SelectWindow has no
                // removed control to hide.
                visibleWindow = null;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the window is already visible; otherwise shows it before hiding the
        /// old one.
        /// </summary>
        public override void SelectWindow(ConcreteWindow win)
        {
            
            if (win == this.visibleWindow)
                return;

            selecting = true;

            win.Control.Visible = true;
            int i = 0;
            // The loop counter matches the tab's position because tabs are found in list order.
            foreach (TabStripItem item in this.tabStripControl.Items)
            {
                if (item.BoundObject == win) 
                {
                    // The selected index is changed only when it differs, to avoid a needless
                    // AfterSelect.
                    if (i == this.tabStripControl.SelectedIndex) break;
                    this.tabStripControl.SelectedIndex = i;
                    break;
                }
                i++;
            }
            if (this.visibleWindow != null)
                this.visibleWindow.Control.Visible = false;

            this.visibleWindow = win;
            // The caption label always shows the caption of the window now visible.
            this.captionLabel.Text = win.Caption;

            selecting = false;

            
        }

        void WindowCaptionChanged(Window win)
        {
            // Every tab bound to the window is renamed, and the label only when that window is the
            // visible one.
            foreach (TabStripItem item in this.tabStripControl.Items)
            {
                if (item.BoundObject == win) 
                {
                    item.Text = win.Caption;
                }
            }
            if (win == this.visibleWindow) this.captionLabel.Text = win.Caption;
        }

        #endregion

        /// <summary>
        /// Clicking a tab activates its window; changes made in code are ignored through the
        /// selecting flag.
        /// </summary>
        private void DoTabStripControlAfterSelect(object sender, EventArgs e)
        {
            if (selecting) return;
            if (this.tabStripControl.SelectedItem != null)
            {
                Window win = (Window)this.tabStripControl.SelectedItem.BoundObject;
                win.Activate();
            }
        }

        private void DoCloseButtonClick(object sender, EventArgs e)
        {
            // With no tab selected, for example in an empty frame, the button does nothing.
            if (this.tabStripControl.SelectedItem != null)
            {
                Window win = (Window)this.tabStripControl.SelectedItem.BoundObject;
                // Closing prompts to save changes, unlike a layout restore, which closes without
                // saving.
                win.Close(SaveChanges.Prompt);
            }
        }

        void DoControlsMouseDown(object sender, MouseEventArgs e)
        {
            if (this.visibleWindow != null)
                this.visibleWindow.Activate();
        }

        /// <summary>
        /// A right click opens the shared "ToolWindowContextMenu" bar at the mouse position.
        /// </summary>
        void DoControlsMouseUp(object sender, MouseEventArgs e)
        {
            // The bar registered under that id must be a ContextMenuStrip; the point is in the
            // clicked control's own coordinates.
            if (e.Button == MouseButtons.Right)
            {
                ((ContextMenuStrip)this.dte.ActionBars["ToolWindowContextMenu"]).Show((Control)sender, new Point(e.X, e.Y));
            }
        }
    }
}
