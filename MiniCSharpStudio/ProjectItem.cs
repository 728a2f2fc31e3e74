/*
 * Ties a file on disk to its editor document. The item owns the file name and renames the file in
 * place. Open works lazily: the first call builds a document, an editor control and a document
 * window and registers them with the environment, and later calls reuse the cached document's
 * window. The document's Closed event clears that cache, so the next Open builds everything again.
 * Saved and Save treat an unopened file as saved.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;

using DTEnv;

namespace MiniCSharpStudio
{  
  internal class ProjectItem
  {

    public event EventHandler Renamed;
    private string fileName;
    private ConcreteDocument document;
    private MiniCSharpDTE dte;

    public ProjectItem(MiniCSharpDTE dte, string fileName)
    {
      this.dte = dte;
      if (!File.Exists(fileName))
      {
        // A missing file is created empty and its stream closed at once, so later reads and
        // renames find it.
        File.Create(fileName).Close();
      }
      this.fileName = fileName;
    }

    public string Name
    {
      get
      {
        return Path.GetFileName(fileName);
      }
      set
      {
        if (Name != value)
        {
          // The new name stays in the same folder: renaming src/a.cs to b.cs moves it to src/b.cs,
          // and an open document's name follows.
          string newfile = Path.Combine(Path.GetDirectoryName(fileName), value);
          if (File.Exists(newfile))
          {
            throw new DTEException("Cannot rename, file already exists");
          }
          File.Move(fileName, newfile);
          fileName = newfile;
          if (document != null)
          {
            document.Name = Path.GetFileName(fileName);            
          }
          OnRenamed();
        }
      }
    }
    public string FileName
    {
      get
      {
        return fileName;
      }
    }

    public Document Document
    {
      get
      {
        return document;
      }
    }

    public bool Saved
    {
      get
      {
        if (document == null)
        {
          return true;
        }
        return document.Saved;
      }
    }

    public bool Save()
    {
      // only save if not saved;
      bool sv = true;
      if (document != null && !document.Saved)
      {
        sv = document.Save();
      }
      return sv;
    }

    public DocumentWindow Open()
    {
      ConcreteDocumentWindow wnd=null;
      if (document != null)
      {
        wnd =(ConcreteDocumentWindow) document.Window;
      }
      else
      {
        document = new MCSStudioDocument(this);
        dte.Documents.Add(document);
        document.Closed += new DocumentEventHandler(DocumentClosed);
        // The editor control is built before the window that hosts it and is then given that
        // window, since each needs the other.
        MCSCodeEditorControl code = new MCSCodeEditorControl(document, dte);
        wnd = new ConcreteDocumentWindow(dte, document, code);
        code.Window = wnd;
        dte.Windows.AddDocumentWindow(wnd);
        document.SetWindow(wnd);
      }
      wnd.Activate();
      return wnd; //open document
    }

    private void OnRenamed()
    {
      if (Renamed != null)
      {
        Renamed(this, EventArgs.Empty);
      }
    }

    private void DocumentClosed(Document doc)
    {
      document = null;
    }


  }

  #region Delegates
  #region Errors

  public delegate void ErrorAccessEventHandler(object sender, ErrorAccessEventArgs e);

  #endregion //errors
  #region build
  internal delegate void RunnerEventHandler(Runner runner);

  #endregion //build

  #region StandordDelegate

  public delegate void SimpleEventHandler();

  public delegate void BoolEventHandler(bool b);

  #endregion //StandardDelegate
  #endregion//delegates
}
