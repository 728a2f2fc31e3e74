/*
 * Adapts a Windows Forms ToolStrip to the ActionBar interface as a bar of type Normal. The id is
 * fixed at construction, the caption lives in the ToolStrip's Text, and the explicit ActionBar
 * members for Enabled, Visible, Location and Size forward straight to the inherited ToolStrip
 * properties.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DTEnv
{  
	internal class ConcreteNormalBar : ToolStrip, ActionBar
	{
		private string id;
		private ActionBarControls controls;
		private ActionBarType type;

		public ConcreteNormalBar(string id, string caption)
		{
			this.id = id;
			this.Text = caption;
			this.controls = new ConcreteActionBarControls(this);
			this.type = ActionBarType.Normal;
		}

		/// <summary>
		/// Hides the inherited Windows Forms Controls collection, so callers typed as this class
		/// get the ActionBarControls wrapper built in the constructor instead.
		/// </summary>
		public ActionBarControls Controls
		{
			get { return this.controls; }
		}

		public ActionBarType Type
		{
			get { return this.type; }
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

		bool ActionBar.Enabled
		{
			get
			{
				return this.Enabled;
			}
			set
			{
				this.Enabled = value;
			}
		}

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

		System.Drawing.Point ActionBar.Location
		{
			get
			{
				return this.Location;
			}
			set
			{
				this.Location = value;
			}
		}

		Size ActionBar.Size
		{
			get
			{
				return this.Size;
			}
			set
			{
				this.Size = value;
			}
		}
	}
}
