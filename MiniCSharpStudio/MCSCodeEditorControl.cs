using System;
using System.Drawing;
using System.Windows.Forms;

using DTEnv;

namespace MiniCSharpStudio {
  /// <summary>
  /// Kontrola preko cijele prozorske povrsine koja ce da sadrzi RichTextBox
  /// u kom ce da stoji tekst dokumenta.
  /// </summary>
  internal class MCSCodeEditorControl : UserControl {
    /// <summary>
    /// Dokument.
    /// </summary>
    private Document document = null;
    /// <summary>
    /// Rich text box
    /// </summary>
    private RichTextBox richTextBox;
    /// <summary>
    /// Razvojno okruzenje.
    /// </summary>
    private MiniCSharpDTE dte;

    /// <summary>
    /// Prozor koji sadrzi ovu kontrolu.
    /// </summary>
    private ConcreteDocumentWindow window;


    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="dte"></param>
    public MCSCodeEditorControl(ConcreteDocument document, MiniCSharpDTE dte) {
      InitializeComponent();
      this.document = document;
      this.richTextBox.Text = document.Text;
      this.richTextBox.TextChanged += new EventHandler(RichTextBoxTextChanged);
      this.dte = dte;
      this.document.SelectionStartChanged += new DocumentEventHandler(DocumentSelectionStartChanged);
    }

    /// <summary>
    /// Direktno se poziva iz dokumenta.
    /// </summary>
    /// <param name="doc"></param>
    private void DocumentSelectionStartChanged(Document doc) {
      // Document positions are one-based, while RichTextBox indices are zero-based. For example,
      // line 3, column 5 becomes the first char index of line 2 plus 4. Line 0 or column 0 is
      // clamped to the start.
      int s = 0;
      if (doc.SelectionStart.Line > 0) {
        s = s + this.richTextBox.GetFirstCharIndexFromLine(doc.SelectionStart.Line - 1);
      }
      s = s + Math.Max(doc.SelectionStart.Column - 1, 0);
      this.richTextBox.SelectionStart = s;
      this.richTextBox.ScrollToCaret();
      this.richTextBox.Focus();
    }

    /// <summary>
    /// Prozor koji sadrzi ovu kontrolu.
    /// </summary>
    public ConcreteDocumentWindow Window {
      get { return this.window; }
      // Moving to a different window unhooks the old window's handlers first, so actions are not
      // handled twice or by a stale window.
      set {
        if (value != this.window) {
          if (this.window != null) {
            this.window.CatchingAction -= OnCatchingAction;
            this.window.Activated -= new WindowEventHandler(this.windowActivated);
          }
          this.window = value;
          if (this.window != null) {
            this.window.CatchingAction += OnCatchingAction;
            this.window.Activated += new WindowEventHandler(this.windowActivated);
          }
        }
      }
    }

    /// <summary>
    /// Pomocni metod.
    /// </summary>
    /// <param name="win"></param>
    private void windowActivated(Window win) {
      // Undo and Redo are global actions, so they are refreshed whenever this editor's window
      // gains focus.
      this.dte.Actions["Undo"].IsAvailable = this.richTextBox.CanUndo;
      this.dte.Actions["Redo"].IsAvailable = this.richTextBox.CanRedo;
    }

    #region Helper methods

    /// <summary>
    /// Obrada dogadjaja sadrzaj teksta se promjenio.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RichTextBoxTextChanged(object sender, EventArgs e) {
      this.document.Text = this.richTextBox.Text;
      this.dte.Actions["Undo"].IsAvailable = this.richTextBox.CanUndo;
      this.dte.Actions["Redo"].IsAvailable = this.richTextBox.CanRedo;
    }

    /// <summary>
    /// Kreira i inicijalizuje kontrole u ovom formu.
    /// </summary>
    private void InitializeComponent() {
      this.richTextBox = new RichTextBox();
      this.SuspendLayout();
      // 
      // richTextBox1
      // 
      this.richTextBox.AcceptsTab = true;
      this.richTextBox.AutoWordSelection = true;
      this.richTextBox.BorderStyle = BorderStyle.FixedSingle;
      this.richTextBox.DetectUrls = false;
      this.richTextBox.Dock = DockStyle.Fill;
      this.richTextBox.Font = new Font("Courier New", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
      this.richTextBox.Location = new Point(0, 0);
      this.richTextBox.Name = "richTextBox1";
      this.richTextBox.Size = new Size(726, 515);
      this.richTextBox.TabIndex = 0;
      this.richTextBox.Text = "";
      this.richTextBox.WordWrap = false;
      this.richTextBox.SelectionChanged += new EventHandler(this.RichTextBoxSelectionChanged);
      this.richTextBox.KeyPress += new KeyPressEventHandler(this.RichTextBoxKeyPress);
      // 
      // MCSCodeEditorControl
      // 
      this.Controls.Add(this.richTextBox);
      this.Name = "MCSCodeEditorControl";
      this.Size = new Size(726, 515);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Obrada dogadjaja pritisnut je taster.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RichTextBoxKeyPress(object sender, KeyPressEventArgs e) {
      if (e.Handled) {
        return;
      }
      // A tab keypress inserts two spaces instead of a tab character, and the keypress is marked
      // as handled.
      if (e.KeyChar == '\t') {
        this.richTextBox.SelectedText = "  ";
        e.Handled = true;
      }
    }

    /// <summary>
    /// Prikazuje red i kolonu teksta gdje je postavljen kursor.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RichTextBoxSelectionChanged(object sender, EventArgs e) {
      int line = this.richTextBox.GetLineFromCharIndex(this.richTextBox.SelectionStart);
      // Positions are converted to one-based for the status bar. For example, a caret at index 0
      // shows line 1, column 1.
      int column = this.richTextBox.SelectionStart - this.richTextBox.GetFirstCharIndexFromLine(line);
      dte.StatusBar.SetLineColumnCharacter(line + 1, column + 1, 0);
    }


    /// <summary>
    /// Metoda preko koje se obradjuju dogadjaji sa prozora koji sadrzi ovu kontrolu.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    private bool OnCatchingAction(string s) {
      // Returns true for actions this editor consumes. For Undo and Redo that holds even when
      // nothing can be undone. False passes the action on to the window or the environment.
      switch (s) {
      case "Undo":
        if (this.richTextBox.CanUndo) {
          this.richTextBox.Undo();
        }
        return true;
      case "Redo":
        if (this.richTextBox.CanRedo) {
          this.richTextBox.Redo();
        }
        return true;

      case "Cut": {
          this.richTextBox.Cut();
          return (true);
        }
      case "Copy": {
          this.richTextBox.Copy();
          return (true);
        }
      case "Paste": {
          this.richTextBox.Paste();
          return (true);
        }
      case "Delete": {
          this.richTextBox.SelectedText = "";
          return (true);
        }
      }
      return false;
    }
    #endregion Helper methods
  }
}
