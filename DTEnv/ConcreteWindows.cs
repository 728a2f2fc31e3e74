/*
 * Keeps the environment's list of open windows. Tool windows are created here and document windows
 * are handed in; both are appended, hooked to their Closed event and announced through WindowAdded
 * with the new window as sender. Lookups go by position or by id. On close, only document windows
 * leave the list, so a closed tool window stays reachable by index and id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DTEnv
{
    class ConcreteWindows: Windows, IEnumerable
    {
        private event EventHandler windowAdded;

        public event EventHandler WindowAdded
        {
            add { windowAdded += value; }
            remove { windowAdded -= value; }
        }

        private ConcreteDTE dte;
        private List<ConcreteWindow> windows;

        public ConcreteWindows(ConcreteDTE dte)
        {
            this.dte = dte;
            windows = new List<ConcreteWindow>();
           
        }

        public DTEnvironment DTE 
        {
            get { return dte; }
        }

        
        public int Count 
        {
            get { return windows.Count; }
        }

        public Window this[int index]
        {
            get { return windows[index]; }
        }

        /// <summary>
        /// Linear search that returns the first window whose Id equals the argument, or null when
        /// none does; a second window with the same id is never returned.
        /// </summary>
        public Window this[string id]
        {
            get
            {
                foreach (Window win in windows)
                {
                    if (win.Id == id)
                    {
                        return win;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The caption is set after Closed is hooked and before the window joins the list, so
        /// WindowAdded handlers already see it.
        /// </summary>
        public ToolWindow CreateToolWindow(string id, string caption, System.Windows.Forms.Control control)
        {
            ConcreteToolWindow win = new ConcreteToolWindow(dte, id, control);
            win.Closed += new WindowEventHandler(WindowClosed);
            win.Caption = caption;
            windows.Add(win);
            OnWindowAdded(win);
            return win;
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return windows.GetEnumerator();
        }

        #endregion

        private void OnWindowAdded(Window win)
        {
            if (windowAdded != null)
            {
                windowAdded(win, EventArgs.Empty);
            }
        }

        public DocumentWindow AddDocumentWindow(DocumentWindow win)
        {
            // The cast throws InvalidCastException for any DocumentWindow that is not a
            // ConcreteDocumentWindow, before anything is added or hooked.
            windows.Add((ConcreteDocumentWindow)win);

            win.Closed += new WindowEventHandler(WindowClosed);
            OnWindowAdded(win);
            return win;
        }

        private void WindowClosed(Window win)
        {
            if (win is DocumentWindow)
            {
                windows.Remove((ConcreteWindow)win);
            }
        }
    }
}
