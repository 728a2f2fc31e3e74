/*
 * Declares option enums for tab strip style, tab orientation and tab content.
 */
namespace TabStrip
{
  public enum TabStripStyle
  {
    MoveTabs, NarrowTabs 
  }

  public enum TabOrientation
  {
    FromUpToDown, FromDownToUp
  }

  public enum TabDisplayStyle
  {
    TextOnly, ImageOnly, ImageBeforeText, ImageAfterText
  }
}
