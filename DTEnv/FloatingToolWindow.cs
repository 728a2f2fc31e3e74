/*
 * Hosts a tool window's control in a borderless form that paints its own caption strip and 3D
 * border and moves and resizes itself by hand. The constructor takes size, position and caption
 * from the tool window and docks its control into the panel; closing the form closes the tool
 * window and detaches the control. Mouse handling runs as a small state machine: an idle MouseMove
 * sets the cursor and an edge code, MouseDown starts a move in the caption or a resize at an edge,
 * later MouseMove calls apply it, and MouseUp ends both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DTEnv
{
    public class FloatingToolWindow : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button closeButton;

        private ConcreteToolWindow win;
        private ConcreteDTE dte;

        /// <summary>
        /// Screen positions of the cursor and of the form when a drag started; both the move and
        /// the resize measure the cursor's offset from moveMouseStartPosition.
        /// </summary>
        private Point moveMouseStartPosition;
        private Point moveFormStartPosition;
        private bool moving;

        private Rectangle sizeStartRectangle;
        /// <summary>
        /// Edge under the cursor, numbered clockwise from the top-left corner: 1 top-left, 2 top, 3
        /// top-right, 4 right, 5 bottom-right, 6 bottom, 7 bottom-left, 8 left, and 0 for the
        /// interior.
        /// </summary>
        private byte sizingDir;

        /// <summary>
        /// sizing is true from a MouseDown at an edge until MouseUp; canSize records whether the
        /// last idle MouseMove found the cursor at an edge, and MouseDown starts a resize only when
        /// it did.
        /// </summary>
        private bool sizing;
        private bool canSize;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FloatingToolWindow));
			this.panel1 = new System.Windows.Forms.Panel();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Location = new System.Drawing.Point(4, 21);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(698, 453);
			this.panel1.TabIndex = 0;
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.BackColor = System.Drawing.SystemColors.Control;
			this.closeButton.FlatAppearance.BorderSize = 0;
			this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)), true);
			this.closeButton.ForeColor = System.Drawing.SystemColors.WindowText;
			this.closeButton.Image = ((System.Drawing.Image)(resources.GetObject("closeButton.Image")));
			this.closeButton.Location = new System.Drawing.Point(687, 5);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(14, 14);
			this.closeButton.TabIndex = 10;
			this.closeButton.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.closeButton.UseVisualStyleBackColor = false;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// FloatingToolWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(706, 478);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MinimumSize = new System.Drawing.Size(50, 25);
			this.Name = "FloatingToolWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "FloatingToolWindow";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FloatingToolWindow_FormClosed);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FloatingToolWindow_MouseClick);
			this.MouseEnter += new System.EventHandler(this.FloatingToolWindow_MouseEnter);
			this.Activated += new System.EventHandler(this.FloatingToolWindow_Activated);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FloatingToolWindow_MouseUp);
			this.MouseLeave += new System.EventHandler(this.FloatingToolWindow_MouseLeave);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FloatingToolWindow_FormClosing);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FloatingToolWindow_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FloatingToolWindow_MouseDown);
			this.ResumeLayout(false);
		}
        #endregion

        public FloatingToolWindow()
        {
            InitializeComponent();
        }

        public FloatingToolWindow(ConcreteToolWindow win, ConcreteDTE dte)
        {
            InitializeComponent();

            // The border and caption strip depend on Width and Height, so without ResizeRedraw a
            // resize would repaint only newly exposed areas and leave the old frame lines in
            // place.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            this.dte = dte;
            this.win = win;
            this.Text = this.win.Caption;
            // Filling the panel lets the hosted control follow the panel, which is anchored on all
            // four sides of the form.
            win.Control.Dock = DockStyle.Fill;
            win.Control.Visible = true;

            win.Closed += new WindowEventHandler(ToolWindowClosed);
            win.CaptionChanged += new WindowEventHandler(ToolWindowCaptionChanged);

            // The form opens with the tool window's stored client size and position.
            this.ClientSize = win.Size;
            this.Location = win.Location;
            panel1.Controls.Add(win.Control);

        }

        private void ToolWindowCaptionChanged(Window win)
        {
            this.Text = win.Caption;
            this.Invalidate();
        }

        private void ToolWindowClosed(Window win)
        {
            Close();
        }

        public ConcreteToolWindow ToolWindow
        {
            get { return win; }
        }

        private void FloatingToolWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (win != null)
            {
                // The handlers are detached before win.Close so that a Closed event raised by that
                // call cannot reach ToolWindowClosed and close this form again while it is already
                // closing.
                win.Closed -= new WindowEventHandler(ToolWindowClosed);
                win.CaptionChanged -= new WindowEventHandler(ToolWindowCaptionChanged);
                
                win.Close(SaveChanges.Prompt);

                // Taking the control out of the panel keeps it out of the child controls this form
                // disposes with itself; it must run before win is cleared, because ToolWindow
                // returns win.
                panel1.Controls.Remove(this.ToolWindow.Control);
                win = null;

                
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // The caption strip is inset 4 pixels on the left, top and right and is 16 pixels
            // high; MouseDown uses the same rectangle to decide where a drag may start.
            Rectangle captionRect = new Rectangle(4, 4, this.Width - 8, 16);

            Brush backBrush = new System.Drawing.Drawing2D.LinearGradientBrush(captionRect,
                SystemColors.ActiveCaption, SystemColors.GradientActiveCaption, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

            e.Graphics.FillRectangle(backBrush, captionRect);
            backBrush.Dispose();

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Two-pixel frame: light shades on the top and left edges, dark shades on the bottom
            // and right edges.
            e.Graphics.DrawLine(SystemPens.ControlLight, 0, 0, Width - 2, 0);
            e.Graphics.DrawLine(SystemPens.ControlLight, 0, 0, 0, Height - 2);

            e.Graphics.DrawLine(SystemPens.ControlLightLight, 1, 1, Width - 2, 1);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 1, 1, 1, Height - 2);

            e.Graphics.DrawLine(SystemPens.ControlDark, 1, Height - 2, Width - 2, Height - 2);
            e.Graphics.DrawLine(SystemPens.ControlDark, Width - 2, 1, Width - 2, Height - 2);

            e.Graphics.DrawLine(SystemPens.ControlDarkDark, 0, Height - 1, Width - 1, Height - 1);
            e.Graphics.DrawLine(SystemPens.ControlDarkDark, Width - 1, 0, Width - 1, Height - 1);

            // The text area is 20 pixels narrower than the caption strip, so the title does not
            // run under the close button at the top-right corner.
            Rectangle captionRect = new Rectangle(4, 4, this.Width - 8 - 20, 16);

            e.Graphics.DrawString(this.Text, SystemFonts.CaptionFont, SystemBrushes.ActiveCaptionText, captionRect);

        }

        private void FloatingToolWindow_MouseClick(object sender, MouseEventArgs e)
        {
            ToolWindow.Activate();
        }

        private void FloatingToolWindow_Activated(object sender, EventArgs e)
        {
            // A hidden tool window is not activated when the form gains focus.
            if (!ToolWindow.Hidden)
            {
                ToolWindow.Activate();
            }
        }

        private void FloatingToolWindow_MouseDown(object sender, MouseEventArgs e)
        {
            if (ToolWindow != null)
            {
                ToolWindow.Activate();
            }

            // A left press inside the caption strip starts a move; a press of any button outside
            // it starts a resize only if the last idle MouseMove left canSize set.
            Rectangle captionRect = new Rectangle(4, 4, this.Width - 8, 16);

            if (captionRect.Contains(e.X, e.Y))
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Screen coordinates are recorded instead of e.X and e.Y, because the form
                    // itself moves under the cursor during the drag and client coordinates would
                    // shift with it.
                    moveMouseStartPosition = Control.MousePosition;
                    moveFormStartPosition = this.Location;

                    moving = true;
                }
            }
            else if (canSize)
            {
                sizing = true;
                moveMouseStartPosition = Control.MousePosition;

                sizeStartRectangle = this.Bounds;
            }
        }

        private void FloatingToolWindow_MouseMove(object sender, MouseEventArgs e)
        {
            if (moving && e.Button == MouseButtons.Left)
            {
                // The new position is the form's start position plus the cursor's screen offset
                // since MouseDown; a start at (100, 50) with the cursor moved by (+30, -10) puts
                // the form at (130, 40).
                int x = moveFormStartPosition.X + (Control.MousePosition.X - moveMouseStartPosition.X);
                int y = moveFormStartPosition.Y + (Control.MousePosition.Y - moveMouseStartPosition.Y);
                this.Location = new Point(x, y);
                return;
            }

            // While idle, the edge test picks the cursor and sizingDir from 4-pixel side bands,
            // with points within 10 pixels of a corner counting as that corner; on a 200 by 100
            // form, (198, 5) gives top-right, code 3. During a resize this block is skipped, so
            // the direction chosen at MouseDown holds.
            if (!sizing)
            {
                canSize = true;
                if (e.X < 4)
                {
                    if (e.Y < 10)
                    {
                        this.Cursor = Cursors.SizeNWSE;
                        sizingDir = 1;
                    }
                    else if (e.Y > this.Height - 10)
                    {
                        this.Cursor = Cursors.SizeNESW;
                        sizingDir = 7;
                    }
                    else
                    {
                        this.Cursor = Cursors.SizeWE;
                        sizingDir = 8;
                    }
                }
                else if (e.X >= this.Width - 4)
                {
                    if (e.Y < 10)
                    {
                        this.Cursor = Cursors.SizeNESW;
                        sizingDir = 3;
                    }
                    else if (e.Y > this.Height - 10)
                    {
                        this.Cursor = Cursors.SizeNWSE;
                        sizingDir = 5;
                    }
                    else
                    {
                        this.Cursor = Cursors.SizeWE;
                        sizingDir = 4;
                    }
                }
                else if (e.Y < 4)
                {
                    if (e.X < 10)
                    {
                        this.Cursor = Cursors.SizeNWSE;
                        sizingDir = 1;
                    }
                    else if (e.X > this.Width - 10)
                    {
                        this.Cursor = Cursors.SizeNESW;
                        sizingDir = 3;
                    }
                    else
                    {
                        this.Cursor = Cursors.SizeNS;
                        sizingDir = 2;
                    }
                }
                else if (e.Y > this.Height - 4)
                {
                    if (e.X < 10)
                    {
                        this.Cursor = Cursors.SizeNESW;
                        sizingDir = 7;
                    }
                    else if (e.X > this.Width - 10)
                    {
                        this.Cursor = Cursors.SizeNWSE;
                        sizingDir = 5;
                    }
                    else
                    {
                        this.Cursor = Cursors.SizeNS;
                        sizingDir = 6;
                    }
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                    canSize = false;
                    sizingDir = 0;
                }
            }

            // Each step starts again from the bounds saved at MouseDown and the cursor's total
            // offset, so clamping in one step does not carry into the next.
            if (sizing && sizingDir > 0)
            {
                Rectangle bounds = sizeStartRectangle;
                int deltaX = Control.MousePosition.X - moveMouseStartPosition.X;
                int deltaY = Control.MousePosition.Y - moveMouseStartPosition.Y;
                // Turns the cursor offset into growth: top and left edges grow when the cursor
                // moves up or left, so their delta is negated, and an axis the edge does not move
                // is zeroed; code 5 uses the offset unchanged.
                switch (sizingDir)
                {
                    case 1:
                        deltaX = -deltaX;
                        deltaY = -deltaY;
                        break;
                    case 2:
                        deltaX = 0;
                        deltaY = -deltaY;
                        break;
                    case 3:
                        deltaY = -deltaY;
                        break;
                    case 4:
                        deltaY = 0;
                        break;
                    case 6:
                        deltaX = 0;
                        break;
                    case 7:
                        deltaX = -deltaX;
                        break;
                    case 8:
                        deltaX = -deltaX;
                        deltaY = 0;
                        break;

                }

                bounds.Width += deltaX;
                bounds.Height += deltaY;

                // On clamping, the delta becomes the growth actually applied, so the position
                // shift below matches it: a width of 60 with the left edge dragged 20 right gives
                // deltaX -20 and width 40, and a minimum of 50 turns these into width 50 and
                // deltaX -10.
                if (!this.MinimumSize.IsEmpty)
                {
                    if (bounds.Width < this.MinimumSize.Width)
                    {
                        deltaX = this.MinimumSize.Width - bounds.Width + deltaX;
                        bounds.Width = this.MinimumSize.Width;
                    }

                    if (bounds.Height < this.MinimumSize.Height)
                    {
                        deltaY = this.MinimumSize.Height - bounds.Height + deltaY;
                        bounds.Height = this.MinimumSize.Height;
                    }
                }

                if (!this.MaximumSize.IsEmpty)
                {
                    if (bounds.Width > this.MaximumSize.Width)
                    {
                        deltaX = this.MaximumSize.Width - bounds.Width + deltaX;
                        bounds.Width = this.MaximumSize.Width;
                    }

                    if (bounds.Height > this.MaximumSize.Height)
                    {
                        deltaY = this.MaximumSize.Height - bounds.Height + deltaY;
                        bounds.Height = this.MaximumSize.Height;
                    }
                }

                // Codes 1 to 3 move the top edge and codes 1, 7 and 8 move the left edge, so Y or
                // X shifts back by the growth and the opposite edge stays put; in the example
                // above X increases by 10.
                if (sizingDir <= 3)
                {
                    bounds.Y -= deltaY;
                }

                if (sizingDir == 1 || sizingDir >= 7)
                {
                    bounds.X -= deltaX;
                }

                this.SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }

        }

        private void FloatingToolWindow_MouseUp(object sender, MouseEventArgs e)
        {
            moving = false;
            if (sizing)
            {
                sizing = false;
            }
            if (e.Button == MouseButtons.Right)
            {
                // The action bar registered under this key must be a ContextMenuStrip, or the cast
                // throws; the menu opens at the click point relative to the control that raised
                // MouseUp.
                ContextMenuStrip cms = (ContextMenuStrip)dte.ActionBars["ToolWindowContextMenu"];
                cms.Show((Control)sender, new Point(e.X, e.Y)); 
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FloatingToolWindow_MouseEnter(object sender, EventArgs e)
        {
        }

        private void FloatingToolWindow_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

		private void FloatingToolWindow_FormClosed(object sender, FormClosedEventArgs e)
		{

		}
	}
}
