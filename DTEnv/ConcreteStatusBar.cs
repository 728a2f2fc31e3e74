using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DTEnv
{
  /// <summary>
  /// The status bar that occurs at the bottom of the main MainWindow.
  /// CAn be altered directly, but deals mostly through events.
  /// </summary>
  internal class ConcreteStatusBar: StatusStrip, StatusBar
  {
    static string lineLabelText = "Ln {0}";
    static string columnLabelText = "Col {0}";
    /// <summary>
    /// With an empty format string, string.Format ignores the value, so charLabel shows no text.
    /// </summary>
    static string charLabelText = "";

    /// <summary>
    /// Sets the text of the statusbar.
    /// </summary>
    public override string Text
    {
      get
      {
        return textLabel.Text;
      }
      set
      {
        textLabel.Text = value;
      }
    }

    private ToolStripStatusLabel textLabel;
    private ToolStripStatusLabel lineLabel;
    private ToolStripStatusLabel columnLabel;
    private ToolStripStatusLabel charLabel;
    private ToolStripProgressBar progessBar;

    /// <summary>
    /// Do not call. Internal constructor.
    /// </summary>
    public ConcreteStatusBar()
    {

      // Removes any items already on the strip so only the ones built here remain.
      Items.Clear();

      //the label on the left of the status bar
      textLabel = new ToolStripStatusLabel();
      textLabel.ImageAlign = ContentAlignment.MiddleRight;
      // Spring lets the text label take all spare width, pushing the indicators to the right edge.
      textLabel.Spring = true;
      textLabel.Text = "Ready";
      textLabel.TextAlign = ContentAlignment.MiddleLeft;
      textLabel.TextImageRelation = TextImageRelation.TextBeforeImage;


      textLabel.Visible = true;

      //these labels only apply when a document is being edited...

      lineLabel = new ToolStripStatusLabel();
      lineLabel.Text = "Ln";
      // Hidden until SetLineColumnCharacter first runs.
      lineLabel.Visible = false;

      columnLabel = new ToolStripStatusLabel();
      columnLabel.Visible = false;
      
      charLabel = new ToolStripStatusLabel();
      charLabel.Visible = false;

      //progress bar.  Not sure what this does since it has no exposure
      //to the user to check for progress..
      progessBar = new ToolStripProgressBar();
      // The AddRange below fixes the left-to-right order: text, line, column, character, progress.
      progessBar.Visible = false;


      //put the labels into the controls
      Items.AddRange(
        new ToolStripItem[] { textLabel, lineLabel, columnLabel, charLabel,progessBar});

    }

    public void Clear()
    {
      // Clear empties the text rather than restoring "Ready".
      textLabel.Text = "";
      lineLabel.Visible = false;
      columnLabel.Visible = false;
      charLabel.Visible = false;
      progessBar.Visible = false;
      
    }

    /// <summary>
    /// Sets the indicators on the right of the status bar
    /// Typically, these indicators are only seen when a document
    /// is being edited.
    /// </summary>
    /// <param name="Line"></param>
    /// <param name="Column"></param>
    /// <param name="Character"></param>
    public void SetLineColumnCharacter(int Line, int Column, int Character)
    {
      // put the values into the labels
      lineLabel.Text = string.Format(lineLabelText, Line);
      // Example: Line 12 and Column 5 show as Ln 12 and Col 5.
      columnLabel.Text = string.Format(columnLabelText, Column);
      charLabel.Text = string.Format(charLabelText, Character);
      
      // show the labels
      lineLabel.Visible = true;
      columnLabel.Visible = true;
      charLabel.Visible = true;
    }

    /// <summary>
    /// Sets the indication of a status bar progress running
    /// </summary>
    /// <param name="InProgress"></param>
    /// <param name="Label"></param>
    /// <param name="AmountCompleted"></param>
    /// <param name="Total"></param>
    public void Progress(bool InProgress, string Label, int AmountCompleted, int Total)
    {
      // write the text to the text label
      textLabel.Text = Label;

      // set the state of the progress bar
      progessBar.Visible = InProgress;
      if (InProgress)
      {
        // Dropping Maximum to 0 first also pulls Value down to 0, so the new range starts from an
        // empty bar. AmountCompleted must lie between Minimum and Total, or setting Value throws.
        progessBar.Maximum = 0;
        progessBar.Maximum = Total;
        progessBar.Value = AmountCompleted;
      }
    }
  }
}
