/*
 * Declares the window contracts. A window has an id, caption, size, location, and activate and
 * close calls. Tool windows add docking, floating and a tab picture, and document windows expose
 * their document. The Windows collection finds windows by index or id, creates tool windows around
 * a control and registers document windows. CatchingAction lets a window answer an action id with
 * a boolean.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DTEnv
{
  public delegate void WindowEventHandler(Window win);
  public delegate bool CatchingActionEventHandler(string s);
  public enum DockPosition
  {
    Left, Right, Top, Bottom, Center
  }

  
  public interface Window
  {
    event WindowEventHandler Activated;
    event WindowEventHandler Closed;
    event WindowEventHandler CaptionChanged;
    event CatchingActionEventHandler CatchingAction;
    string Id { get;}
    string Caption { get;set;}
    object Selection { get;}
    Size Size { get; set; }
    Point Location { get; set; }
    bool Hidden { get;}
    void Activate();
    void Close(SaveChanges SaveChanges);
    bool CatchAction(string id);
  }

  public interface ToolWindow : Window
  {
    bool IsFloating { get; set; }
    DockPosition DockPosition { get; set; }
    Image TabPicture { get; set; }
  }
  
  public interface DocumentWindow : Window
  {
    Document Document { get; }
  }

  public interface Windows : System.Collections.IEnumerable
  {
    DTEnvironment DTE { get;}
    int Count { get;}
    Window this [int index] { get;}
    Window this [string id] { get;}
    ToolWindow CreateToolWindow(string id, string caption, Control control);
    DocumentWindow AddDocumentWindow(DocumentWindow win);
  }
}
