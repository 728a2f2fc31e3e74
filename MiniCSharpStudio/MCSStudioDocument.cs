using DTEnv;

namespace MiniCSharpStudio
{
  /// <summary>
  /// A ConcreteDocument that knows about the ProjectItem that it originated from
  /// </summary>
  internal class MCSStudioDocument : ConcreteDocument
  {

    ProjectItem projectItem;
        
    /// <summary>
    /// Retutns the ProjectItem associaty with file that this document was 
    /// originally loaded from.
    /// </summary>
    public ProjectItem ProjectItem
    {
      get { return projectItem; }
    }

   /// <summary>
   /// Creates an instance
   /// </summary>
   /// <param name="item">The ProjectItem that this document represents</param>
    public MCSStudioDocument(ProjectItem item)
     : base(item.FileName)
    {
      // The base constructor has already loaded the file text from item.FileName.
      projectItem = item;
    }

    /// <summary>
    /// Closes the document
    /// </summary>
    /// <param name="save">Indicates weather or not the document should be saved</param>
    /// <returns>True if the document was closed and memory freed</returns>
    public override bool Close(SaveChanges save)
    {
      bool r = base.Close(save);
      // The project item is released only when the close went through; a cancelled or failed close
      // keeps it.
      if (r)
        projectItem = null;
      return r;
    }
  }
}
