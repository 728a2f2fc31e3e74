/*
 * Base control for a container of windows: it keeps the list, sets each window's WindowsFrame
 * back-reference on add and clears it on remove, and offers events and virtual members for derived
 * frames. AddWindow and RemoveWindow do not raise WindowAdded or WindowRemoved themselves; a
 * derived class calls OnWindowAdded and OnWindowRemoved when it wants them raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DTEnv
{
    class WindowsFrame: UserControl
    {
        protected List<ConcreteWindow> windows;

        private event EventHandler windowAdded;
        private event EventHandler windowRemoved;

        /// <summary>
        /// Returned by SelectedWindow; nothing in this class assigns it, so it stays null unless a
        /// derived class sets it.
        /// </summary>
        protected ConcreteWindow visibleWindow;

        protected ConcreteDTE dte;

        private System.ComponentModel.IContainer components = null;

        public event EventHandler WindowAdded
        {
            add { windowAdded += value; }
            remove { windowAdded -= value; }
        }

        public event EventHandler WindowRemoved
        {
            add { windowRemoved += value; }
            remove { windowRemoved -= value; }
        }

        public WindowsFrame()
        {
            windows = new List<ConcreteWindow>();
            InitializeComponent();
        }

        public ConcreteWindow SelectedWindow 
        {
            get { return visibleWindow; }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the environment passed in is not a
        /// ConcreteDTE.
        /// </summary>
        public virtual void SetDTE(DTEnvironment dte)
        {
            this.dte = (ConcreteDTE)dte;
        }

        public int WindowsCount 
        {
            get { return this.windows.Count; }
        }

        private bool active;

        public virtual bool Active
        {
            get { return active; }
            set
            {
                active = value;
            }
        }

        /// <summary>
        /// Returns false without changes when the window is already in this frame, so a window
        /// appears here at most once. A window still listed in another frame is not removed from
        /// that frame's list; only its back-reference is overwritten.
        /// </summary>
        public virtual bool AddWindow(ConcreteWindow win)
        {
            if (windows.Contains(win))
            {
                return false;
            }

            windows.Add(win);
            win.WindowsFrame = this;
            return true;
        }

        /// <summary>
        /// Returns false for a window this frame does not hold and leaves that window's
        /// WindowsFrame untouched.
        /// </summary>
        public virtual bool RemoveWindow(ConcreteWindow win)
        {
            if (!windows.Contains(win))
            {
                return false;
            }

            windows.Remove(win);
            win.WindowsFrame = null;

            return true;
        }

        protected void OnWindowAdded()
        {
            if (windowAdded != null)
            {
                windowAdded(this, EventArgs.Empty);
            }
        }

        protected void OnWindowRemoved()
        {
            if (windowRemoved != null)
            {
                windowRemoved(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Empty in this class, so calling it on a frame that does not override it has no effect.
        /// </summary>
        public virtual void SelectWindow(ConcreteWindow win)
        {
        }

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
            this.SuspendLayout();
            // 
            // WindowsFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WindowsFrame";
            this.Size = new System.Drawing.Size(671, 336);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
