/*
 * Represents a popup entry on an action bar as a ToolStripSplitButton whose drop-down is a
 * ConcretePopupBar. The constructor attaches the button to the parent ToolStrip and builds the
 * drop-down bar with the same id and caption. It then wraps that drop-down, not the parent, in the
 * controls collection, so Controls and PopupActionBar both refer to the drop-down bar.
 */
using System;
using System.Windows.Forms;

namespace DTEnv
{  
	internal class ConcreteNormalBarPopup : ToolStripSplitButton, ActionBarPopup, ActionBarControl
	{
		private ActionBarControls controls;
		private string id;

		public ConcreteNormalBarPopup(ToolStrip parent, string id, string caption)
		{
			this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                       this.Owner = parent;
            
			this.Text = caption;
			this.DropDown = new ConcretePopupBar(id, caption); // must be created before this method returns
			// The cast requires the drop-down to implement ActionBar; PopupActionBar repeats the
			// same cast on every call.
			this.controls = new ConcreteActionBarControls((ActionBar)this.DropDown);
			this.id = id;
		}

		public ActionBar PopupActionBar
		{
			get { return ((ActionBar)this.DropDown); }
		}

		public ActionBarControls Controls
		{
			get { return this.controls;}
		}

		public bool BeginGroup
		{
			get
			{
				throw new System.NotImplementedException("The method or operation is not implemented.");
			}
			set
			{
				throw new System.NotImplementedException("The method or operation is not implemented.");
			}
		}

		public string Id
		{
			get { return this.id; }
		}

		public string Caption
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}
		
		public int Index
		{
			get
			{
				throw new System.NotImplementedException("The method or operation is not implemented.");
			}
		}

		/// <summary>
		/// Casts the owning ToolStrip to ActionBar, so the parent given to the constructor must
		/// implement ActionBar or this getter throws InvalidCastException.
		/// </summary>
		public ActionBar Parent
		{
			get { return (ActionBar)this.Owner; }
		}

		public void Execute()
		{
			throw new System.NotImplementedException("The method or operation is not implemented.");
		}

		public ActionBarControlType Type
		{
			// Constant: every instance reports Popup.
			get { return ActionBarControlType.Popup; }
		}

		bool ActionBarControl.Visible
		{
			get
			{
				return this.Visible;
			}
			set
			{
				this.Visible = value;
			}
		}
	}
}
