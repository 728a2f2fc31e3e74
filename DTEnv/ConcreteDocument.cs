using System;
using System.Text;
using System.IO;
using MiniCSharpInterpreter;

namespace DTEnv
{
  /// <summary>
  /// Implementation of the <see cref="Document"/> interface.
  /// </summary>
  public class ConcreteDocument : Document
  {
    public event DocumentClosingEventHandler Closing;
    public event DocumentEventHandler Closed;
    public event DocumentEventHandler Renamed;
    public event DocumentEventHandler DocumentSaved;
    public event DocumentEventHandler SavedChanged;
    public event DocumentEventHandler SelectionStartChanged;

    string name;
    string path;
    bool readOnly;
    bool isSaved;
    object selection;
    DocumentWindow window;
    string text;
    Position selectionStart;

    /// <summary>
    /// Creates a new document by loading the text from a file.
    /// </summary>
    /// <param name="file">The file to load documet text from.</param>
    public ConcreteDocument(string file)
    {
      // load text
      name = System.IO.Path.GetFileName(file);
      // Name and directory are stored apart, and FullName rejoins them with the directory
      // separator.
      path = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file));
      
      // Encoding.Default is the system ANSI code page; Save writes with the same encoding so the
      // text round-trips.
      using (StreamReader reader = new StreamReader(file,System.Text.Encoding.Default))
        text = reader.ReadToEnd();

      //set saved to true.
      Saved = true;
    }

    /// <summary>
    /// Gets or sets text of the document.
    /// </summary>
    public string Text
    {
      get { return text; }
      set
      {
        // Only a real change clears Saved; assigning identical text leaves the document saved.
        if (text != value)
        {
          text = value;
          Saved = false;
        }
      }
    }

    /// <summary>
    /// Gets or sets the name of the document. This is useful just to change the title of the document.
    /// </summary>
    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        if (name != value)
        {
          name = value;
          OnRenamed();
        }
      }
    }

    /// <summary>
    /// Gets the local path to the document.
    /// </summary>
    public string Path
    {
      get { return path;}
    }

    /// <summary>
    /// Gets he full path and name of the document.
    /// </summary>
    public string FullName
    {
      get { return path + System.IO.Path.DirectorySeparatorChar + name; }
    }

    /// <summary>
    /// Gets or sets whether this document is read-only.
    /// </summary>
    public bool ReadOnly
    {
      get { return readOnly; }
      set { readOnly = value; }
    }

    /// <summary>
    /// Gets or sets whether the document is saved.
    /// </summary>
    /// <remarks>This property is automatically set to false if the document's text is changed.</remarks>
    public bool Saved
    {
      get { return isSaved;}
      set
      {
        // SavedChanged fires only when the flag actually flips, not on every assignment.
        if (isSaved != value)
        {
          isSaved = value;
          OnSavedChanged();
        }
      }
    }

    public object Selection
    {
      get { return selection;}
    }

    public Position SelectionStart
    {
      get { return selectionStart; }
      set 
      { 
        // Unlike Saved, this fires on every set, even when the position is unchanged.
        selectionStart = value;
        OnSelectionStartChanged();
      }
    }

    /// <summary>
    /// Gets the Window for this document.
    /// </summary>
    public DocumentWindow Window
    {
      get { return window;}
    }
    
    /// <summary>
    /// Reserved.
    /// </summary>
    /// <returns></returns>
    public bool Redo()
    {
      return false;
    }
    
    /// <summary>
    /// Reserved.
    /// </summary>
    /// <returns></returns>
    public bool Undo()
    {
      return false;
    }

    /// <summary>
    /// Saves the document.
    /// </summary>
    /// <returns>true if save occured, false if there was an error.</returns>
    public virtual bool Save()
    {
      try
      {
        if (!Directory.Exists(Path))
        {
          //make the directory if it doesn't exist
          Directory.CreateDirectory( Path );
        }

          

        using (StreamWriter writer = new StreamWriter(FullName,false,Encoding.Default))
        {
          //This is some crazt string garbage since the environment uses one kind of new line
          //but it needs to be enterpretted as another...

          StringBuilder buffer = new StringBuilder(this.text);
          // The order matters: collapsing CRLF to LF first keeps the second pass from turning CRLF
          // into CR CR LF. Example: a CRLF b LF c becomes a CRLF b CRLF c; a lone CR is left as it
          // is.
          buffer.Replace("\r\n","\n"); //pick one
          buffer.Replace("\n","\r\n"); //and the other

          // The field is written directly, bypassing the Text setter, so the normalisation itself
          // does not clear Saved.
          this.text = buffer.ToString();
        
          writer.Write(text);
        }
      }
      catch (IOException)
      {
        return false;
      }
      catch (UnauthorizedAccessException)
      {
        //mabey we don't have permision?
        return false;
      }

      // Saved is set before DocumentSaved fires, so its handlers see a saved document.
      Saved = true;
      
      OnDocumentSaved();

      return true;

    }

    /// <summary>
    /// Close the document, possibly saving changes.
    /// </summary>
    /// <param name="save">whether or not to always save changes (prompt) or not saving changes</param>
    /// <returns>TRue if the document was closed, false if there was an error saving chanegs or the document
    /// refused to be closed.</returns>
    public virtual bool Close(SaveChanges save)
    {
      // send subclasses a change to react to a document being closed
      bool promptToSave = false;

      if (save == SaveChanges.Prompt)
      {
        // PromptToSave is true only for Prompt on an unsaved document.
        promptToSave = !Saved;
      }

      DocumentClosingEventArgs e = new DocumentClosingEventArgs(promptToSave);
      // Closing handlers can set Cancel to keep the document open before anything is saved. Any
      // mode other than No then saves unsaved changes, so Prompt saves unless a handler cancels.
      OnClosing(e);
      
      // return false if the document is being held
      if (e.Cancel)
        return false;

      // save the document if needed
      if (!Saved && save != SaveChanges.No)
      {
        // is something is trying to stop the document from saving, it will return false
        if (!Save())
          return false;
      }

      // close out the window if the window sill has us
      if (window != null && window.Document != null)
      {
        // window is cleared before win.Close, so a Close on this document re-entered from the
        // window skips this block.
        DocumentWindow win = window;
        window = null;
        win.Close(save);
      }

      //fire event
      OnClosed();

      return true;
    }

    private void OnClosed()
    {
      if(Closed != null)
        Closed(this);
    }

    private void OnClosing(DocumentClosingEventArgs e)
    {
      if (Closing != null)
        Closing(this, e);
    }

    /// <summary>
    /// Internal method -- do not call this! 
    /// </summary>
    /// <param name="win">Sets the DocumentWindow object for this document.</param>
    public void SetWindow(ConcreteDocumentWindow win)
    {
      window = win;
    }

    private void OnDocumentSaved()
    {
      if (DocumentSaved != null)
        DocumentSaved(this);
    }

    private void OnSavedChanged()
    {
      if (SavedChanged != null)
        SavedChanged(this);
    }

    private void OnSelectionStartChanged()
    {
      if (SelectionStartChanged != null)
        SelectionStartChanged(this);
    }

    private void OnRenamed()
    {
      if (Renamed != null)
        Renamed(this);
    }

  }
}
