/*
 * Declares the status bar: text, clearing, a progress display and a line, column and character
 * readout.
 */
using System;

namespace DTEnv
{
  public  interface StatusBar
  {
    void Clear();
    string Text { get;set;}
    void Progress(bool InProgress, string Label, int AmountCompleted, int Total);
    void SetLineColumnCharacter(int Line, int Column, int Character);
  }
}
