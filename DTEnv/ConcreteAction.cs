/*
 * Implements Action as a property holder tied to one environment. The availability, caption and
 * image setters fire PropertyChanged only when the value actually differs, and bar buttons listen
 * to that event so they can refresh. Raise does no work itself and hands the action to the
 * environment's Actions collection.
 */
using System;
using System.Drawing;

namespace DTEnv
{
  internal class ConcreteAction:Action
  {
    public event EventHandler PropertyChanged;
    private bool isAvailable = true;
    private DTEnvironment dte;
    private string id;
    private string caption;
    private Image image;

    public ConcreteAction(DTEnvironment dte, string id, string caption, Image im)
    {
      this.dte = dte;
      this.id = id;
      this.caption = caption;
      image = im;
    }

    /// <summary>
    /// Leaves the image null; both constructors set fields directly, so no PropertyChanged fires
    /// during construction.
    /// </summary>
    public ConcreteAction(DTEnvironment dte, string id, string caption)
    {
      this.dte = dte;
      this.id = id;
      this.caption = caption;
    }
    #region Action Members

    public DTEnvironment DTEnvironment
    {
      get
      {
        return dte;
      }
    }

    public bool IsAvailable
    {
      get
      {
        return isAvailable;
      }
      set
      {
        if (isAvailable != value)
        {
          isAvailable = value;
          OnPropertyChanged();
        }
      }
    }

    public string Caption
    {
      get
      {
        return caption;
      }
      set
      {
        if (caption != value)
        {
          caption = value;
          OnPropertyChanged();
        }
      }
    }

    public string Id
    {
      get
      {
        return id;
      }
    }

    private void OnPropertyChanged()
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, EventArgs.Empty);
      }
    }

    public Image Image
    {
      get
      {
        return image;
      }
      set
      {
        // Images are compared by reference, so assigning a different but identical-looking image
        // still fires the event.
        if (image != value)
        {
          image = value;
          OnPropertyChanged();
        }
      }
    }

    public void Raise()
    {
      dte.Actions.Raise(this);
    }
    #endregion
  }
}
