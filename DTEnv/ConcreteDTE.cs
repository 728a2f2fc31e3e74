/*
 * Hosts a docking environment as a UserControl: a tool strip panel, a status bar and a container
 * for docked tool windows and document windows, along with collections of actions, action bars,
 * windows, documents and window configurations. The constructor subscribes to each collection's
 * events with private handlers. Those handlers forward to protected virtual hooks that a derived
 * class can override. A raised action goes first to the active window and falls back to
 * OnCatchAction. Setting the active window flips the frames' Active flags and toggles the
 * tool-window actions, and closing the active window activates another visible one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DTEnv
{
  public abstract class ConcreteDTE : UserControl, DTEnvironment
  {
    public event EventHandler Quited;

    ConcreteActions actions;
    ConcreteActionBars actionBars;
    ConcreteWindows windows;
    ConcreteDocuments documents;
    /// <summary>
    /// activeWindow changes only through the ActiveWindow setter. activeDocument is set when a
    /// document window is activated and cleared when that document closes.
    /// </summary>
    ConcreteWindow activeWindow;
    Document activeDocument;
    ToolStripPanel toolStripPanel;
    ConcreteStatusBar statusBar;
    DockableWindowsContainer container;
    ConcreteWindowConfigurations windowConfigurations;

    public virtual string Caption
    {
      get { return "DTE"; }
    }

    #region public members

    public ConcreteDTE()
    {
      InitializeComponent();
      // Mono's panel would autosize to all bars in one row; unsized, it takes its rows' height.
      toolStripPanel.AutoSize = Type.GetType("Mono.Runtime") == null;
      // Action bars are built on the panel that InitializeComponent creates, so
      // InitializeComponent must run first.
      actionBars = new ConcreteActionBars(this, toolStripPanel);

      actions = new ConcreteActions(this);
      actions.ActionRaised += new EventHandler(DoActionRaised);
      documents = new ConcreteDocuments(this);
      documents.DocumentAdded += DocumentAdded;
      windows = new ConcreteWindows(this);
      windows.WindowAdded += DoWindowAdded;
      windowConfigurations = new ConcreteWindowConfigurations(this);

      container.SetDTE(this);

      // Initialize runs last because FillActionBarList looks up actions by id, and FillActionList
      // must have added them.
      Initialize();
    }

    Form mainForm;
    public Form MainForm
    {
      get { return mainForm; }
      set { mainForm = value; }
    }

    public ActionBars ActionBars
    {
      get { return actionBars; }
    }

    public StatusBar StatusBar
    {
      get { return statusBar; }
    }

    public Actions Actions
    {
      get { return actions; }
    }

    public Documents Documents
    {
      get { return documents; }
    }

    public Windows Windows
    {
      get { return windows; }
    }

    public WindowConfigurations WindowConfigurations
    {
      get { return windowConfigurations; }
    }

    public Window ActiveWindow
    {
      get { return activeWindow; }
      private set 
      {
        // A null value casts to null, but a Window that isn't a ConcreteWindow throws
        // InvalidCastException here.
        ConcreteWindow win = (ConcreteWindow)value;
        if (activeWindow != value)
        {
          // The previous frame is turned off before the new one is turned on. Either the old or
          // the new window may be null or have no frame, and then that side is skipped.
          if (activeWindow != null && activeWindow.WindowsFrame != null)
            activeWindow.WindowsFrame.Active = false;

          if (win != null && win.WindowsFrame != null)
            win.WindowsFrame.Active = true;

          activeWindow = win;

          // The hide, float and dock actions are offered only while a tool window is active.
          bool isTool = activeWindow != null && activeWindow is ToolWindow;
          this.Actions["HideTool"].IsAvailable = isTool;
          this.Actions["FloatTool"].IsAvailable = isTool;
          this.Actions["DockToolLeft"].IsAvailable = isTool;
          this.Actions["DockToolRight"].IsAvailable = isTool;
          this.Actions["DockToolTop"].IsAvailable = isTool;
          this.Actions["DockToolBottom"].IsAvailable =  isTool;
          this.Actions["DockToolCenter"].IsAvailable = isTool;
        }
      }
    }

    public Document ActiveDocument
    {
      get { return activeDocument; }
    }

    public virtual bool Quit()
    {
      // result stays true only if every document closed. Because &= does not short-circuit, Close
      // is still called and prompts for each remaining document after a false.
      bool result = true;

      foreach (Document doc in Documents)
      {
        result &= doc.Close(SaveChanges.Prompt); 
      }

      // Window controls are disposed and Quited is raised whatever result is.
      foreach (ConcreteWindow w in Windows)
      {
        w.Control.Dispose();
      }

      OnQuited();
      return result;
    }

    #endregion

    #region protected virtual

    protected virtual void OnWindowActivated(ConcreteWindow win)
    {
      if (win is ConcreteToolWindow)
      {
        ConcreteToolWindow tool = (ConcreteToolWindow)win;
        // A hidden tool window is first positioned in the container. It is selected in the
        // container only once it has a frame.
        if (tool.Hidden)
          container.PositionToolWindow(tool);
        if (tool.WindowsFrame != null)
          container.SelectWindow(tool);
        ActiveWindow = tool;
      }
      else if (win is ConcreteDocumentWindow)
      {
        ConcreteDocumentWindow docWindow = (ConcreteDocumentWindow)win;
        ActiveWindow = docWindow;
        // Activating a document window also makes its document the active document. WindowsFrame
        // is used without a null check here, so a document window must already sit in a frame.
        activeDocument = docWindow.Document;
        docWindow.WindowsFrame.SelectWindow(docWindow);
      }
    }

    protected virtual void OnWindowClosed(ConcreteWindow win)
    {
      // The window leaves its frame before a replacement is activated. If no visible window
      // remains, ActiveWindow becomes null and the tool actions turn off.
      if (win.WindowsFrame != null)
      {
        win.WindowsFrame.RemoveWindow(win);
      }
      if (ActiveWindow == win)
      {
        Window prev = FindPreviousWindow(win);
        if (prev != null)
          prev.Activate();
        else
          ActiveWindow = null;
      }
    }

    protected virtual void OnWindowRemoved(ConcreteWindow win)
    {
    }

    protected virtual void OnWindowAdded(ConcreteWindow win)
    {
      // Every added window gets activation and close handlers. Tool windows are also repositioned
      // whenever their positional properties change, and they are placed now unless hidden.
      win.Activated += new WindowEventHandler(DoWindowActivated);
      win.Closed += new WindowEventHandler(DoWindowClosed);
      if (win is ConcreteToolWindow)
      {
        ConcreteToolWindow tool = win as ConcreteToolWindow;
        tool.PositionalPropertyChanged += new EventHandler(DoWindowPositionalPropertyChanged);
        if (!tool.Hidden)
          container.PositionToolWindow(tool);
      }
      else if (win is ConcreteDocumentWindow)
        container.AddDocumentWindow((ConcreteDocumentWindow)win);
    }

    /// <summary>
    /// Receives the actions that the active window did not claim. HideTool closes an active tool
    /// window without saving. Each dock case clears IsFloating before setting DockPosition and then
    /// activates the tool.
    /// </summary>
    protected virtual void OnCatchAction(string id)
    {
      switch (id) 
      {
        case "HideTool" :
          if (ActiveWindow is ToolWindow)
            ActiveWindow.Close(SaveChanges.No);
          break;
        // These cases cast without a check; their actions are offered only while a tool window is
        // active.
        case "FloatTool" :
        {
          ToolWindow tool = (ToolWindow)ActiveWindow;
          tool.IsFloating = true;
          tool.Activate();
          break;
        }
        case "DockToolLeft" :
        {
          ToolWindow tool = (ToolWindow)ActiveWindow;
          tool.IsFloating = false;
          tool.DockPosition = DockPosition.Left;
          tool.Activate();
          break;
        }
        case "DockToolRight" :
        {
          ToolWindow tool = (ToolWindow)ActiveWindow;
          tool.IsFloating = false;
          tool.DockPosition = DockPosition.Right;
          tool.Activate();
          break;
        }
        case "DockToolTop" :
        {
          ToolWindow tool = (ToolWindow)ActiveWindow;
          tool.IsFloating = false;
          tool.DockPosition = DockPosition.Top;
          tool.Activate();
          break;
        }
        case "DockToolBottom" :
        {
          ToolWindow tool = (ToolWindow)ActiveWindow;
          tool.IsFloating = false;
          tool.DockPosition = DockPosition.Bottom;
          tool.Activate();
          break;
        }
        case "DockToolCenter" :
        {
          ToolWindow tool = (ToolWindow)ActiveWindow;
          tool.IsFloating = false;
          tool.DockPosition = DockPosition.Center;
          tool.Activate();
          break;
        }
        case "Close" :
        {
          // Close acts on the window selected in the central frame, not on ActiveWindow, and
          // prompts to save.
          Window win = container.CentralWindowFrame.SelectedWindow;
          if (win != null)
            win.Close(SaveChanges.Prompt);
          break;
        }
        default :
          break;
      }
    }

    #endregion

    #region private

    /// <summary>
    /// Scans Windows in enumeration order and returns the first window whose Hidden is false. It
    /// returns null when there are no windows or all are hidden.
    /// </summary>
    Window FindPreviousWindow(ConcreteWindow closedWindow)
    {
      foreach (ConcreteWindow win in Windows)
      {
        if (!win.Hidden)
          return win;
      }
      return null;
    }

    #region Window events

    void DoWindowAdded(object sender, EventArgs e)
    {
      OnWindowAdded((ConcreteWindow)sender);
    }

    void DoWindowActivated(Window win)
    {
      OnWindowActivated((ConcreteWindow)win);
    }

    void DoWindowClosed(Window win)
    {
      OnWindowClosed((ConcreteWindow)win);
    }

    void DoWindowPositionalPropertyChanged(object sender, EventArgs e)
    {
      // Only visible tool windows are repositioned. A hidden one keeps its new settings until
      // OnWindowActivated positions it.
      ConcreteToolWindow win = (ConcreteToolWindow)sender;
      if (!win.Hidden)
        container.PositionToolWindow(win);
    }

    #endregion

    #region Document events

    void DocumentAdded(Document doc)
    {
      doc.Closing += new DocumentClosingEventHandler(DocumentClosing);
      doc.Closed += new DocumentEventHandler(DocumentClosed);
    }

    void DocumentClosed(Document doc)
    {
      if (doc == activeDocument)
        activeDocument = null;
    }

    void DocumentClosing(Document doc, DocumentClosingEventArgs e)
    {
      // Yes lets the close go on, and No sets Saved to true so the document counts as saved.
      // Cancel stops the close, and any other result changes nothing.
      if (e.PromptToSave)
      {
        DialogResult result = MessageBox.Show(
          string.Format("File '{0}' is not saved. Save before close?", doc.FullName),
          Caption, MessageBoxButtons.YesNoCancel);
        switch (result)
        {
          case DialogResult.Yes :
            break;
          case DialogResult.No :
            doc.Saved = true;
            break;
          case DialogResult.Cancel :
            e.Cancel = true;
            break;
          default :
            break;
        }
      }
    }

    #endregion

    void DoActionRaised(object sender, EventArgs e)
    {
      // The action id arrives as the sender string. The active window gets the first chance
      // through CatchAction, and OnCatchAction handles the action only when there is no active
      // window or CatchAction returns false.
      string id = (string)sender;
      if (ActiveWindow == null || !ActiveWindow.CatchAction(id))
        OnCatchAction(id);
    }

    void OnQuited()
    {
      if (Quited != null)
        Quited(this, EventArgs.Empty);
    }

    #endregion

    #region initialization

    void Initialize()
    {
      FillActionList();
      FillActionBarList();
    }

    /// <summary>
    /// These ids are the keys that the ActiveWindow setter, OnCatchAction and FillActionBarList
    /// look up, so each must be added here before any of those run.
    /// </summary>
    void FillActionList()
    {
      actions.Add("HideTool", "Hide");
      actions.Add("FloatTool", "Floating");
      actions.Add("DockToolLeft", "Dock to left");
      actions.Add("DockToolRight", "Dock to right");
      actions.Add("DockToolTop", "Dock to top");
      actions.Add("DockToolBottom", "Dock to bottom");
      actions.Add("DockToolCenter", "Tabbed document");
      actions.Add("Close", "Close");
    }

    void FillActionBarList()
    {
      // Registers two named popup bars: one for tool windows holding the seven tool actions, and
      // one for document windows holding Close.
      ActionBar bar = this.ActionBars.Add(ActionBarType.Popup, "ToolWindowContextMenu", 
                                "Tool Window Context Menu");
      bar.Controls.AddButton(this.Actions["HideTool"]);
      bar.Controls.AddButton(this.Actions["FloatTool"]);
      bar.Controls.AddButton(this.Actions["DockToolLeft"]);
      bar.Controls.AddButton(this.Actions["DockToolRight"]);
      bar.Controls.AddButton(this.Actions["DockToolTop"]);
      bar.Controls.AddButton(this.Actions["DockToolBottom"]);
      bar.Controls.AddButton(this.Actions["DockToolCenter"]);

      bar = this.ActionBars.Add(ActionBarType.Popup, "DocumentWindowContextMenu",
                                "Document Window Context Menu");
      bar.Controls.AddButton(this.Actions["Close"]);
    }

    #endregion

    #region Designer style

    /// <summary>
    /// The container is added first, so WinForms docks it last and its Fill takes the space the top
    /// panel leaves.
    /// </summary>
    private void InitializeComponent() 
    {
      toolStripPanel = new System.Windows.Forms.ToolStripPanel();
      statusBar = new DTEnv.ConcreteStatusBar();
      container = new DTEnv.DockableWindowsContainer();
      this.SuspendLayout();
      this.toolStripPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.toolStripPanel.Location = new Point(0, 0);
      this.toolStripPanel.Name = "toolStripPanel";
      this.toolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.toolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
      this.toolStripPanel.Size = new Size(725, 0);
      this.statusBar.Location = new Point(0, 522);
      this.statusBar.Name = "statusBar";
      this.statusBar.Size = new Size(725, 22);
      this.statusBar.TabIndex = 1;
      this.container.BackColor = System.Drawing.SystemColors.Control;
      this.container.Dock = System.Windows.Forms.DockStyle.Fill;
      this.container.Location = new Point(0, 0);
      this.container.Name = "container";
      this.container.Size = new Size(725, 522);
      this.container.TabIndex = 2;
      this.Controls.Add(this.container);
      this.Controls.Add(this.statusBar);
      this.Controls.Add(this.toolStripPanel);
      this.Name = "ConcreteDTE";
      this.Size = new Size(725, 544);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion 

  }
}
