using System;
using System.Windows.Forms;
using System.Drawing;

namespace DTEnv
{
	/// <summary>
	/// Concrete implementation of a popup bar, that can only be accessed
	/// through <see cref="ActionBars.PopupTo"/> method.
	/// </summary>
	internal class ConcretePopupBar : ContextMenuStrip, ActionBar
	{
		private string id;
		private ActionBarControls controls;
		private ActionBarType type;


		public ConcretePopupBar(string id, string caption) : base()
		{
			// Id is fixed here; no member changes it afterwards.
			this.id = id;
			this.Text = caption;
			this.controls = new ConcreteActionBarControls(this);
			// Always Popup; nothing in this class changes it.
			type = ActionBarType.Popup;
		}
		#region Action bar accessible property
		/// <summary>
		/// Controls contained within this action bar
		/// </summary>
		public ActionBarControls Controls
		{
			get { return controls; }
		}

		/// <summary>
		/// Determines action bar type. It should be Standard when implemented
		/// </summary>
		public ActionBarType Type
		{
			get{ return type; }
		}
		/// <summary>
		/// Id for this action bar. Used to GetControl() on the action bars object.
		/// </summary>
		public string Id 
		{
			get{ return id; }
		}
		/// <summary>
		/// Represents the caption of the standard action bar.
		/// </summary>
		public string Caption
		{		
			// Caption and Text are the same value.
			get{ return Text; } 
			set{ this.Text=value; }
		}
		/// <summary>
		/// Determines whether bar is enabled
		/// </summary>
		bool ActionBar.Enabled
		{
			// The explicit ActionBar members forward to the ContextMenuStrip's own properties, so
			// setting them through either has the same effect.
			get
			{
				return this.Enabled;
			}
			set
			{
				this.Enabled=value;
			}
			
		}
		/// <summary>
		/// Determines whether bar is visible
		/// </summary>
		bool ActionBar.Visible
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

		/// <summary>
		/// Set the top left position of the bar.
		/// </summary>
		Point ActionBar.Location
		{
			get
			{
				return this.Location;
			}
			set
			{
				this.Location=value;
			}
		}
		/// <summary>
		/// Set the pixel vertical and horizontal size of the bar.
		/// </summary>
		Size ActionBar.Size
		{
			get
			{
				return this.Size;
			}
			set
			{
				this.Size=value;
			}
			
		}
		#endregion	
	}
}
