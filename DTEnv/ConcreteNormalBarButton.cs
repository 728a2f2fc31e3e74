/*
 * Implements a toolbar button on a normal action bar as a ToolStripButton bound to one action. The
 * action is stored in Tag, and its PropertyChanged event refreshes the enabled state, the image
 * and, unless a custom caption was given, the text. A click calls Execute, which raises the action
 * through the environment. The button shows only its image, with magenta drawn as transparent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DTEnv
{
  internal class ConcreteNormalBarButton : ToolStripButton, ActionBarButton
  {
    #region Constructors
    /// <summary>
    /// With a null action the id stays null and Tag stays empty, so the text getter falls back to
    /// the custom caption.
    /// </summary>
    public ConcreteNormalBarButton(ToolStrip owner, ConcreteAction action, string caption)
    {
      DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.Owner = owner;
      if (action != null)
      {
        Tag = action;
        action.PropertyChanged += new EventHandler(ActionPropertyChanged);
        id = action.Id;
      }
      ImageTransparentColor = System.Drawing.Color.Magenta;
      Image = action != null ? action.Image : null;
      customCaption = caption;
      Click += new EventHandler(ConcreteNormalBarButtonClick);
    }
    #endregion //constructors

    #region Action handling

    private void ActionPropertyChanged(object sender, EventArgs e)
    {
      var action = (ConcreteAction)sender;
      Enabled = action.IsAvailable;
      Image = action.Image;
      if (customCaption == null)
      {
        Text = action.Caption;
      }
    }

    #endregion//Action Handling

    #region ActionBarButton Members
    /// <summary>
    /// The cast goes by underlying value: Up is Unchecked, Down is Checked and Mixed is
    /// Indeterminate.
    /// </summary>
    public ActionBarButtonState State
    {
      get
      {
        return (ActionBarButtonState)CheckState;
      }
      set
      {
        CheckState = (System.Windows.Forms.CheckState)value;
      }
    }

    public Image Icon
    {
      get
      {
        return Image;
      }
      set
      {
        Image = value;
      }
    }

    private bool beginGroup;

    public bool BeginGroup
    {
      get
      {
        return beginGroup;
      }
      set
      {
        beginGroup = value;
      }
    }

    /// <summary>
    /// Only the getter is overridden, so assignments such as the one in ActionPropertyChanged still
    /// go to the inherited setter, while reads always come from here.
    /// </summary>
    public override string Text
    {
      get
      {
        // A custom caption takes precedence. Otherwise the action's current caption is returned.
        // Tag is null while the constructor runs, when Mono already sizes the button.
        if (customCaption == null && Tag != null)
        {
          return ((ConcreteAction)Tag).Caption;
        }
        return customCaption;
      }
    }

    /// <summary>
    /// Setting the caption leaves the action untouched; assigning null makes the button follow the
    /// action's caption again.
    /// </summary>
    public string Caption
    {
      get
      {
        return Text;
      }
      set
      {
        customCaption = value;
      }
    }

    public ActionBar Parent
    {
      get
      {
        return (ActionBar)Owner;
      }
    }

    public void Execute()
    {
      ((Action)Tag).Raise();
    }

    private string id;
    public string Id
    {
      get
      {
        return id;
      }
    }
    #endregion //ActionBarButton Members

    #region Members
    private string customCaption;

    private void ConcreteNormalBarButtonClick(object sender, EventArgs e)
    {
      Execute();
    }

    public ActionBarControlType Type
    {
      get
      {
        return ActionBarControlType.Button;
      }
    } 

   #endregion
    #region ActionBarControl Members


    bool ActionBarControl.Visible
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
    #endregion
  }
}
