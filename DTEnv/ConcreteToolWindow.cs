/*
 * Tool window that keeps its own hidden flag, id, tab image and docking state on top of the base
 * window. Setting IsFloating or DockPosition to a different value raises
 * PositionalPropertyChanged; assigning the current value raises nothing. Activate clears the
 * hidden flag after the base activation, and Close sets it before the base close runs.
 */
using System;

namespace DTEnv {
  public class ConcreteToolWindow : ConcreteWindow, ToolWindow {
    public event System.EventHandler PositionalPropertyChanged;
    /// <summary>
    /// Starts true, so a window counts as hidden until its first Activate.
    /// </summary>
    private bool hidden = true;
    private DockPosition dockPosition;
    private string id;
    private bool floating;
    private System.Drawing.Image tabPicture;

    public ConcreteToolWindow() {
    }

    public ConcreteToolWindow(DTEnvironment dte, string id, System.Windows.Forms.Control control)
      : base(dte, control) {
      this.floating = false;
      this.id = id;
    }

    public bool IsFloating {
      get { return floating; }
      set {
        if (value != floating) {
          floating = value;
          OnPositionalPropertyChanged();
        }
      }
    }

    public override bool Hidden {
      get { return hidden; }
    }

    public override string Caption {
      get { return base.Caption; }
      set { base.Caption = value; }
    }

    public DockPosition DockPosition {
      get { return dockPosition; }
      set {
        if (dockPosition != value) {
          dockPosition = value;
          OnPositionalPropertyChanged();
        }
      }
    }

    public override string Id {
      get { return id; }
    }

    public override void Activate() {
      base.Activate();
      this.hidden = false;
    }

    public override void Close(SaveChanges SaveChanges) {
      hidden = true;
      base.Close(SaveChanges);
    }

    private void OnPositionalPropertyChanged() {
      // Null while no handler is subscribed, so the check keeps the raise from throwing.
      if (PositionalPropertyChanged != null) {
        PositionalPropertyChanged(this,EventArgs.Empty);
      }
    }

    public System.Drawing.Image TabPicture {
      get { return tabPicture; }
      set { tabPicture = value; }
    }
  }
}
