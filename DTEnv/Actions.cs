/*
 * Declares named, raisable commands: an Action carries availability, caption and image, and the
 * Actions collection finds actions by position or id, creates them, and raises them by id or by
 * instance, which is where ConcreteAction.Raise sends its call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace DTEnv
{
  public interface Action
  {
    DTEnvironment DTEnvironment { get; }
    bool IsAvailable { get; set; }
    string Caption { get; set; }
    string Id { get; }
    Image Image { get; set; }
    void Raise();
  }

  public interface Actions : System.Collections.IEnumerable
  {
    DTEnvironment DTEnvironment { get;}
    void Raise(string id);
    void Raise(Action action);
    Action this[int index] { get;}
    Action this[string id] { get;}
    Action Add(string id, string caption);
    Action Add(string id, string caption, Image image);
  }
}
