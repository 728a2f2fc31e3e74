/*
 * Hosts an editor control for one document and keeps the window in step with it. A rename updates
 * the caption, a change in saved state appends or drops an asterisk, and the window id is the
 * document's full name. Closing goes through the document first, and the window closes only when
 * the document agrees.
 */
using System.Windows.Forms;

namespace DTEnv
{
  public  class ConcreteDocumentWindow : ConcreteWindow, DocumentWindow
  {
    private Document document;

    public ConcreteDocumentWindow()
    {
    }

    public ConcreteDocumentWindow(DTEnvironment dte, Document document, Control control) : base(dte, control)
    {
      this.document = document;
      document.Closed += new DocumentEventHandler(DocumentClosed);
      document.SavedChanged += new DocumentEventHandler(DocumentSavedChanged);
      document.Renamed +=new DocumentEventHandler(DocumentRenamed);
      Caption = document.Name;
    }

    private void DocumentRenamed(Document doc)
    {
        Caption = document.Name;
    }

    #region ConcreteWindow members

    public override string Id
    {
      get { return document.FullName; }
    }

    #endregion

    #region Document Window Members

    public Document Document
    {
      get { return document; }
    }

    /// <summary>
    /// Document windows never report themselves as hidden.
    /// </summary>
    public override bool Hidden
    {
      get { return false; }
    }
    
    public override void Close(SaveChanges SaveChanges)
    {
      if (document.Window != null)
      {
        // to escape recursions
        Document doc = document;
        document = null;

        // try to close the document
        bool closed = doc.Close(SaveChanges);

        // if document closing not successful move back
        if (!closed)
        {
          document = doc;
          return;
        }
      }
      base.Close(SaveChanges);
    }

    #endregion //DocumentWindow Members

    /// <summary>
    /// For example, a document named a.cs with unsaved edits shows the caption a.cs*, and shows
    /// a.cs again once saved.
    /// </summary>
    private void DocumentSavedChanged(Document doc)
    {
      Caption = doc.Name + (doc.Saved ? "" : "*");
    }

    private void DocumentClosed(Document doc)
    {
    }
  }
}
