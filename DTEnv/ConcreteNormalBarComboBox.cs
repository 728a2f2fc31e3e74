using System;
using System.Windows.Forms;

namespace DTEnv
{
	/// <summary>
	/// Concrete implementation of a normal bar combobox that can be placed inside,
	///	normal(floating) or standard action bar.
	/// </summary>
	internal class ConcreteNormalBarComboBox : ToolStripComboBox, ActionBarComboBox, ActionBarControl
	{
		private string id;

		/// <summary>
		/// Assigning Owner places the item on the parent strip's Items collection.
		/// </summary>
		public ConcreteNormalBarComboBox(ToolStrip parent, string id, string caption) : base()
		{
			this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			this.Owner = parent;
			this.id = id;
			this.Text = caption;
		}

		#region ActionBarComboBox & ActionBarControl methods
		/// <summary>
		/// Is the toolbar control displayed with a separator. This property can only be set if
		/// at design time if the control is embed directly in a toolbar.
		/// </summary>
		public bool BeginGroup
		{
			get{throw new System.NotImplementedException ("The method or operation is not implemented.");}
			set{throw new System.NotImplementedException ("The method or operation is not implemented.");}
		}

		/// <summary>
		/// Control identifier. Set it at creation time by using Controls.Add.
		/// </summary>
		public string Id
		{
			get { return id; }
		}

		/// <summary>
		/// Represents the caption of the Action Bar Control.
		/// </summary>
		public string Caption
		{
			get{return Text;}
			set{this.Text=value;}
		}


		/// <summary>
		///		Is the toolbar control visible?
		/// </summary>
		bool ActionBarControl.Visible
		{
			// Forwards to the ToolStripItem's own Visible, so setting it either way has the same
			// effect.
			set
			{
				this.Visible=value;
			}
			get
			{
				return this.Visible;
			}
		}


		/// <summary>
		/// The positional index of the toolbar.
		/// </summary>
		public int Index
		{
			get{throw new System.NotImplementedException ("The method or operation is not implemented.");}
		}

		/// <summary>
		/// Parent toolbar
		/// </summary>
		public ActionBar Parent
		{
			// Assumes the owning strip also implements ActionBar; any other owner makes this cast
			// throw InvalidCastException.
			get{return (ActionBar)Owner;}
		}

		/// <summary>
		///  Executes the current toolbar control.
		/// </summary>
		public void Execute()
		{
			throw new System.NotImplementedException ("The method or operation is not implemented.");
		}

		/// <summary>
		/// Gets the ActionBarControlType.
		/// </summary>
		public ActionBarControlType Type
		{
			// Always ComboBox for this class, whatever the caption or owner.
			get{return ActionBarControlType.ComboBox;}
		}
		#endregion
	}
}
