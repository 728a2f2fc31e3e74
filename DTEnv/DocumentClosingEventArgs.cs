using System;

namespace DTEnv
{
  /// <summary>
  /// Event args that represent events when a window is to be closed.
  /// </summary>
  public class DocumentClosingEventArgs: EventArgs
  {
    /// <summary>
    /// Setting this value keeps the document from being closed.
    /// </summary>
    public bool Cancel;

    /// <summary>
    /// Gets whether changes should be saved when the document is closed.  This event
    /// only is raised when changes are not saved when the document is being closed.
    /// 
    /// If PromptToSave is true and whatever is closing the document feels that the changes should be saved,
    /// then this event is not raised.
    /// </summary>
    public readonly bool PromptToSave;

    /// <summary>
    /// Constructs a new DocumentClosingEventArgs
    /// </summary>
    /// <param name="promptToSave">Whether changes should be saved when the document is closed</param>
    public DocumentClosingEventArgs(bool promptToSave)
    {
      // ConcreteDocument.Close passes true only for SaveChanges.Prompt on an unsaved document. A
      // handler setting Cancel makes Close return false before anything is saved or the window
      // closed.
      PromptToSave = promptToSave;
    }
  }
}
