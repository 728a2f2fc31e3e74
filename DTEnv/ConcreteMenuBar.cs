/*
 * Adapts a Windows Forms MenuStrip to the ActionBar interface: the constructor stores the id, puts
 * the caption in Text, builds an ActionBarControls wrapper around this menu and fixes the type as
 * MenuBar, and the interface members forward to the properties the control already inherits.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DTEnv
{
    class ConcreteMenuBar: MenuStrip, ActionBar
    {
        private string id;
        private ActionBarControls controls;
        ActionBarType type;

        public ConcreteMenuBar(string id, string caption)
        {
            this.id = id;
            this.Text = caption;
            controls = new ConcreteActionBarControls(this);
            type = ActionBarType.MenuBar;
        }

        /// <summary>
        /// Shadows the inherited Control.Controls: code holding a ConcreteMenuBar gets the
        /// ActionBarControls wrapper, while code holding it as a Control or MenuStrip still gets
        /// the Windows Forms collection.
        /// </summary>
        public ActionBarControls Controls
        {
            get { return controls; }
        }

        public ActionBarType Type
        {
            get { return type; }
        }

        public string Id
        {
            get { return id; }
        }

        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        #region ActionBar Members

        /// <summary>
        /// Inside these explicit implementations, Enabled, Visible, Location and Size name the
        /// inherited Control properties, not the interface members, so each accessor forwards
        /// instead of calling itself.
        /// </summary>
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
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }

        Point ActionBar.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        Size ActionBar.Size
        {
            get
            {
                return Size;
            }
            set
            {
                Size = value;
            }
        }

        #endregion
    }
}
