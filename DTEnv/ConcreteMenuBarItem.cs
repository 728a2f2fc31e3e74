/*
 * A menu item that takes one of two roles, chosen by its constructor. As a popup, it owns a
 * ConcretePopupBar as its drop-down and exposes that bar's controls. As a button, it keeps a
 * ConcreteAction in Tag, follows the action's PropertyChanged to refresh its enabled state, image
 * and caption, and raises the action when clicked. Its displayed text is the custom caption when
 * one is set, and otherwise the action's caption.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DTEnv
{
    class ConcreteMenuBarItem : ToolStripMenuItem, ActionBarButton, ActionBarPopup, ActionBarControl
    {
        /// <summary>
        /// This is only set by the popup constructor and stays null for button items.
        /// </summary>
        private ActionBarControls controls;
        /// <summary>
        /// Null means the text follows the action's caption, and a non-null value overrides it.
        /// </summary>
        private string customCaption;
        private string id;
        private ActionBarControlType type;

        public ConcreteMenuBarItem(ToolStrip owner, string id, string caption)
        {
            this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.Owner = owner;
            // The drop-down bar gets the same id and caption as the item, so the item and its
            // popup share one id.
            this.DropDown = new ConcretePopupBar(id, caption);
            this.controls = new ConcreteActionBarControls((ActionBar)this.DropDown);
            this.customCaption = caption;
            // Mono sizes an item by the base text, not by the overridden Text.
            base.Text = this.Text;
            this.id = id;
            this.ImageTransparentColor = Color.Magenta;
            this.type = ActionBarControlType.Popup;
        }

        public ConcreteMenuBarItem(ToolStrip owner, ConcreteAction action, string caption)
        {
            this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.Owner = owner;
            // A null action leaves Tag, id and Image null and attaches no PropertyChanged handler.
            if (action!=null)
            {
                this.Tag = action;
                action.PropertyChanged+=new EventHandler(ActionPropertyChanged);
                this.id = action.Id;
            }
            this.Image = action != null ? action.Image : null;
            this.ImageTransparentColor = Color.Magenta;
            this.customCaption = caption;
            // Same sizing reason as in the popup constructor: the base text must hold the resolved
            // caption.
            base.Text = this.Text;
            Click+=new EventHandler(ConcreteMenuBarItemClick);
            type = ActionBarControlType.Button;
        }

        /// <summary>
        /// The sender is the bound action. Text has only an overridden getter, so the assignment
        /// goes to the base setter and updates the stored text used for sizing. It is skipped when
        /// a custom caption is set, because the getter would ignore it anyway.
        /// </summary>
        private void ActionPropertyChanged(object sender, EventArgs e)
        {
            ConcreteAction action = (ConcreteAction)sender;
            this.Enabled = action.IsAvailable;
            this.Image = action.Image;
            if (this.customCaption == null) this.Text = action.Caption;
        }

        #region ActionBarButton Members

        public ActionBar PopupActionBar
        {
            get { return (ActionBar)this.DropDown; }
        }

        #endregion

        #region ActionBarButton Members

        public ActionBarButtonState State
        {
            get
            {
                // The state converts to and from CheckState by numeric value, so each
                // ActionBarButtonState member maps to the CheckState with the same number.
                return (ActionBarButtonState)this.CheckState;
            }
            set
            {
                this.CheckState = (CheckState)value;
            }
        }

        public Image Icon
        {
            get { return this.Image; }
            set { this.Image = value; }
        }

        public bool BeginGroup
        {
            get { throw new NotSupportedException("The method or operation is not supported."); }
            set { throw new NotSupportedException("The method or operation is not supported."); }
        }

        #endregion

        #region ActionBarButton Members


        public string Id
        {
            get { return id; }
        }

        #endregion

        #region ActionBarButton Members

        /// <summary>
        /// For example, customCaption "Open" returns "Open". With a null customCaption and an
        /// action whose caption is "Save", it returns "Save". With both missing, it returns null.
        /// </summary>
        public override string Text
        {
            get
            {
                // Tag is null while the constructor runs, when Mono already sizes the item.
                if (this.customCaption == null && this.Tag != null)
                    return ((ConcreteAction)this.Tag).Caption;
                else return this.customCaption;
            }
            
        }

        public string Caption
        {
            get { return Text; }
            // Because Caption reads through Text, a non-null value set here replaces the action's
            // caption, and null makes the item follow the action again.
            set { this.customCaption = value; }
        }

        #endregion

        #region ActionBarButton Members


        public ActionBar Parent
        {
            // The owning ToolStrip must also implement ActionBar, or this cast throws
            // InvalidCastException.
            get { return (ActionBar)this.Owner; }
        }

        #endregion

        #region ActionBarButton Members

        /// <summary>
        /// Raises the action stored in Tag, which only the button constructor sets.
        /// </summary>
        public void Execute()
        {
            ((Action)this.Tag).Raise();
        }

        #endregion

        #region ActionBarButton Members


        public ActionBarControls Controls
        {
            get { return controls; }
        }

        #endregion

        /// <summary>
        /// Only the button constructor wires this handler, so clicking a popup item does not call
        /// Execute.
        /// </summary>
        private void ConcreteMenuBarItemClick(object sender, EventArgs e)
        {
            Execute();
        }

        #region ActionBarButton Members

        public ActionBarControlType Type
        {
            get { return type; }
        }

        #endregion

        #region ActionBarButton Members

        /// <summary>
        /// This explicit implementation forwards to ToolStripItem.Visible, whose getter reports
        /// false while the owning strip itself is not shown.
        /// </summary>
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

        #endregion
    }
}
