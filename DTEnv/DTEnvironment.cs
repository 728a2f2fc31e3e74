/*
 * Declares the root object exposing the environment's status bar, active window and document,
 * bars, actions, documents, windows and layouts, plus Quit.
 */
namespace DTEnv
{
  public interface DTEnvironment
  {
    #region Properties.
    StatusBar StatusBar { get; }
    Window ActiveWindow { get; }
    Document ActiveDocument { get; }
    ActionBars ActionBars { get; }
    Actions Actions { get; }
    Documents Documents { get; }
    Windows Windows { get; }
    WindowConfigurations WindowConfigurations { get; }
    #endregion
    bool Quit();
  }
}
