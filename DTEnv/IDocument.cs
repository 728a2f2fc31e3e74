/*
 * Declares the document contract and its collection. A document carries text, name, path, saved
 * and read-only flags and a selection, and it offers undo, redo, save and close. It announces
 * closing, closed, saving, saved-state changes, renames and selection moves through events, and
 * the collection adds documents and finds them by index or path.
 */
using System.Collections.Generic;
using MiniCSharpInterpreter;

namespace DTEnv
{
  public delegate void DocumentClosingEventHandler(Document doc, DocumentClosingEventArgs e);
  public delegate void DocumentEventHandler(Document doc);

  public enum SaveChanges
  {
    Yes,
    No,
    Prompt
  }

  public interface Document
  {
    event DocumentClosingEventHandler Closing;
    event DocumentEventHandler Closed;
    event DocumentEventHandler DocumentSaved;
    event DocumentEventHandler SavedChanged;
    event DocumentEventHandler SelectionStartChanged;
    event DocumentEventHandler Renamed;
    DocumentWindow Window{get;}
    string Text { get; set; }
    string Name { get; set; }
    string Path { get;}
    string FullName { get;}
    bool ReadOnly { get; set; }
    bool Saved { get; set; }
    object Selection { get;}
    Position SelectionStart { get;set;}
    bool Redo();
    bool Undo();
    bool Save();
    /// <summary>
    /// ConcreteDocumentWindow treats a false result as a refused close and keeps its window open.
    /// </summary>
    bool Close(SaveChanges save);
  }

  public interface Documents : System.Collections.IEnumerable
  {
    event DocumentEventHandler DocumentAdded;
    int Count { get;}
    Document Add(Document doc);
    Document this[int i] { get;}
    Document this[string path] { get;}
  }

}
