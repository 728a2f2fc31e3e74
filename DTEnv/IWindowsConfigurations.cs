/*
 * Declares named window layouts: configurations are looked up by name or added, each can be
 * applied or updated, and one name is marked active.
 */
using System.Collections.Generic;

namespace DTEnv
{
  public interface WindowConfiguration
  {
    DTEnvironment DTE { get;}
    string Name { get;}
    void Apply();
    void Update();
  }

  public interface WindowConfigurations : System.Collections.IEnumerable
  {
    string ActiveConfigurationName { get; set;}
    int Count { get;}
    DTEnvironment DTE { get;}
    WindowConfiguration this[string name] { get;}
    WindowConfiguration Add(string Name);
  }
}
