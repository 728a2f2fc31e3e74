/*
 * Adapts a Windows Forms ToolStrip to the ActionBarControls contract. The bar passed in must
 * itself be a ToolStrip, and counts and indexing read straight from its Items. Each Add method
 * picks a concrete item class from the bar's type before appending it to Items: menu bars and
 * popup bars get menu items, while normal bars get toolbar buttons, combo boxes or popups.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DTEnv
{
  internal class ConcreteActionBarControls : ActionBarControls
  {
    #region Fields

    private ToolStrip owner;

    #endregion

    #region Construtors

    /// <summary>
    /// The cast means the ActionBar must be a ToolStrip subclass; any other implementation throws
    /// InvalidCastException here.
    /// </summary>
    public ConcreteActionBarControls(ActionBar owner)
    {
      this.owner = (ToolStrip)owner;
    }

    #endregion

    #region ActionBarControls Members

    #region Properties

    public int Count
    {
      get
      {
        return owner.Items.Count;
      }
    }

    public ActionBar Owner
    {
      get
      {
        return (ActionBar)owner;
      }
    }

    #endregion

    /// <summary>
    /// Every item placed in the strip must implement ActionBarControl, since the ToolStripItem is
    /// cast on each read.
    /// </summary>
    public ActionBarControl this[int Index]
    {
      get
      {
        return (ActionBarControl)owner.Items[Index];
      }
    }

    /// <summary>
    /// A null caption makes a normal-bar button follow the action's own caption as it changes.
    /// </summary>
    public ActionBarButton AddButton(Action action)
    {
      return AddButton(action, null);
    }

    public ActionBarButton AddButton(Action action, string caption)
    {
      ToolStripItem ret = null;
      switch(Owner.Type)
      {
        case ActionBarType.MenuBar:
        case ActionBarType.Popup:
        ret = new ConcreteMenuBarItem(owner, (ConcreteAction)action, caption);
          break;
        case ActionBarType.Normal:
          ret = new ConcreteNormalBarButton(owner, (ConcreteAction)action, caption);
          break;
      }
      owner.Items.Add(ret);
      return (ActionBarButton)ret;
    }

    public ActionBarComboBox AddComboBox(string id, string caption)
    {
      ToolStripItem ret = null;
      switch (Owner.Type)
      {
        case ActionBarType.MenuBar:
        case ActionBarType.Popup:
          ret = new ConcreteMenuBarItem(owner, id, caption);
          break;
        case ActionBarType.Normal:
          ret = new ConcreteNormalBarComboBox(owner, id, caption);
          break;
      }
      owner.Items.Add(ret);
      return (ActionBarComboBox)ret;
    }

    public ActionBarPopup AddPopup(string id, string caption)
    {
      ToolStripItem ret = null;
      switch (Owner.Type)
      {
        case ActionBarType.MenuBar:
        case ActionBarType.Popup:
          ret = new ConcreteMenuBarItem(owner, id, caption);
          break;
        case ActionBarType.Normal:
          ret = new ConcreteNormalBarPopup(owner, id, caption);
          break;
      }
      owner.Items.Add(ret);
      return (ActionBarPopup)ret;
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
      return owner.Items.GetEnumerator();
    }

    #endregion
  }
}
