/*
 * Declares the contracts for toolbars and menus driven by actions. An ActionBars collection keyed
 * by id holds ActionBar instances, and each bar exposes an ActionBarControls list of buttons,
 * combo boxes or popups described by ActionBarControl. Buttons are created from an Action, so a
 * click or Execute ends in raising that action. Combo boxes and popups are created from an id and
 * caption, and a popup carries its own nested controls and bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DTEnv
{
  public enum ActionBarControlType
  {
    Button, Popup, ComboBox
  }

  public interface ActionBarControls : System.Collections.IEnumerable
  {
    int Count { get;}
    ActionBar Owner { get;}
    ActionBarControl this[int Index] { get;}
    ActionBarButton AddButton(Action action, string caption);
    ActionBarButton AddButton(Action action);
    ActionBarComboBox AddComboBox(string id, string caption);
    ActionBarPopup AddPopup(string id, string caption);
  }

  public interface ActionBarPopup : ActionBarControl
  {
    ActionBarControls Controls { get; }
    ActionBar PopupActionBar { get; }
  }

  public interface ActionBarComboBox : ActionBarControl
  {
    int Index { get; }
  }

  public interface ActionBarButton : ActionBarControl
  {
    ActionBarButtonState State { get; set; }
    Image Image { get;set;}
  }

  /// <summary>
  /// ConcreteNormalBarButton converts this enum to and from the Windows Forms CheckState by
  /// underlying value, so the member order matters and must stay Up, Down, Mixed.
  /// </summary>
  public enum ActionBarButtonState
  {
    Up,
    Down,
    Mixed
  }

  public interface ActionBarControl
  {
    bool BeginGroup { get; set; }
    String Id { get;}
    String Caption { get; set; }
    bool Enabled { get;set;}
    ActionBar Parent { get;}
    ActionBarControlType Type { get; }
    bool Visible { get; set; }
    void Execute();
  }

  public interface ActionBar
  {
    ActionBarControls Controls { get;}
    bool Enabled { get; set; }
    string Caption { get; set; }
    ActionBarType Type { get;}
    bool Visible { get; set; }
    Point Location { get; set; }
    Size Size { get; set; }
    string Id { get;}
  }

  public enum ActionBarType
  {
    Normal,
    MenuBar,
    Popup
  }

  public interface ActionBars : System.Collections.IEnumerable
  {
    DTEnvironment DTEnvironment { get; }
    int Count { get; }
    ActionBar Add(ActionBarType type, string id, string caption);
    ActionBar Add(ActionBarType type, string id, string caption, int x, int y);
    void Remove(string id);
    ActionBar this[string id] { get;}
  }
}
