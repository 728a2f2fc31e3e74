/*
 * Wraps a Windows Forms control as an environment Window that keeps its own caption, size and
 * location and raises events on activation, closing and caption changes. The displayed caption
 * joins the stored caption with the control's Text, and a change to either raises CaptionChanged,
 * which DocumentOrToolWindowsFrame uses to retitle its tabs. Activate focuses the control before
 * raising Activated. CatchAction lets a CatchingAction handler veto a command by id.
 */
using System;
using System.Windows.Forms;

namespace DTEnv
{
	public class ConcreteWindow : Window
	{
		public event WindowEventHandler Activated;
		public event WindowEventHandler Closed;
		public event WindowEventHandler CaptionChanged;
		public event CatchingActionEventHandler CatchingAction;

		private DTEnvironment dte;
		private WindowsFrame frame;
		private System.Drawing.Size size;
		private System.Drawing.Point location;
		private string caption;
		private Control control;

		/// <summary>
		/// Leaves the control unset; Caption and Activate dereference it, so those members need an
		/// instance made by the other constructor.
		/// </summary>
		public ConcreteWindow()
		{
		}

		public ConcreteWindow(DTEnvironment dte, Control control)
		{
			this.dte = dte;
			this.control = control;
			this.control.TextChanged += this.ControlTextChanged;
			// Default size 400x200 and location 250,200 are only stored; this class never applies
			// them to the control.
			this.size = new System.Drawing.Size(400, 200);
			this.location = new System.Drawing.Point(250, 200);
		}

		public Control Control
		{
			get { return this.control; }
		}

		public virtual string Id
		{
			get { return null; }
		}

		public virtual bool Hidden
		{
			get { return false; }
		}

		public virtual string Caption
		{
			get
			{
				// Example: caption "Output" and control Text "Build" give "Output - Build"; an
				// empty Text gives just "Output".
				return this.caption + (string.IsNullOrEmpty(this.control.Text) ? "" : (" - " + this.control.Text));
			}
			set
			{
				// Assigning an equal value raises no event.
				if (this.caption != value)
				{
					this.caption = value;
					this.OnCaptionChanged();
				}
			}
		}

		private void ControlTextChanged(object sender, EventArgs e)
		{
			this.OnCaptionChanged();
		}

		private void OnCaptionChanged()
		{
			if (this.CaptionChanged != null)
			{
				this.CaptionChanged(this);
			}
		}

		public object Selection
		{
			get { return null; }
		}

		internal WindowsFrame WindowsFrame
		{
			get { return this.frame; }
			set { this.frame = value; }
		}

		public virtual void Activate()
		{
			this.control.Focus();
			this.OnActivated();
		}

		private void OnActivated()
		{
			if (this.Activated != null)
			{
				this.Activated(this);
			}
		}

		public virtual void Close(SaveChanges SaveChanges)
		{
			this.OnClosed();
		}

		private void OnClosed()
		{
			if (this.Closed != null)
			{
				this.Closed(this);
			}
		}

		/// <summary>
		/// Called when a command is executed, return true is prevents execution
		/// </summary>
		public virtual bool CatchAction(string id)
		{
			// With no handler the action proceeds (false). With several handlers attached, the
			// multicast call returns only the last handler's result.
			return this.CatchingAction != null && this.CatchingAction(id);
		}

		public System.Drawing.Size Size
		{
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}

		public System.Drawing.Point Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}
	}
}
