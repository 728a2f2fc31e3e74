/*
 * Development environment for a small C# dialect: a project, a builder and a runner share one
 * MiniCSharpCompiler, and named actions are placed in menus, toolbars and tool windows. Initialize
 * must run after construction, because it registers the actions, bars and tool windows that later
 * Actions[...] and Windows[...] lookups depend on. User commands arrive as action ids in
 * OnCatchAction and go to the Do methods. Project, build and runner events come back through
 * handlers that switch action availability. A run is a build with runAfterBuild set, and the
 * build-finished handler then starts the runner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DTEnv;

using MiniCSharpInterpreter;

namespace MiniCSharpStudio {
  /// <summary>
  /// Project commands are turned on by ProjectOpened and off by ProjectClosed and Initialize, while
  /// build and runner events also toggle Compile and Run.
  /// </summary>
  internal class MiniCSharpDTE : ConcreteDTE {
    private Project project;
    private SelectedItems selectedItems;
    private NewProjectDialog newProjectDialog;
    private NewProjectItemDialog newProjectItemDialog;
    private AboutDialog aboutDialog;
    private OpenFileDialog openFileDialog;
    private ProjectPropertiesDialog projectPropertiesDialog;
    /// <summary>
    /// The compiler instance handed to both the builder and the runner, and read directly for
    /// disassembly and crash reports.
    /// </summary>
    private MiniCSharpCompiler interpreter;

    private ProjectBuilder projectBuilder;
    private Runner runner;
    private ErrorList errorList;
    /// <summary>
    /// Set by DoRunProject and cleared only when a successful build consumes it, so after a failed
    /// build it is still set for the next successful build, whichever action started that build.
    /// </summary>
    private bool runAfterBuild;

    /// <summary>
    /// Handlers are attached before any project, build or run event can fire, and the dialogs are
    /// created once here and reused for every command.
    /// </summary>
    public MiniCSharpDTE() {
      interpreter = new MiniCSharpCompiler();
      project = new Project(this);
      project.Closing += ProjectClosing;
      project.Closed += ProjectClosed;
      project.Opened += ProjectOpened;

      projectBuilder = new ProjectBuilder(this, interpreter);
      projectBuilder.BuildStarted += ProjectBuilderBuildStarted;
      projectBuilder.BuildFinished += ProjectBuilderBuildFinished;

      runner = new Runner(this, interpreter);
      runner.Started += RunnerStarted;
      runner.Stopped += RunnerStopped;

      selectedItems = new SelectedItems(this);
      errorList = new ErrorList(this);
      newProjectDialog = new NewProjectDialog();
      newProjectItemDialog = new NewProjectItemDialog();
      openFileDialog = new OpenFileDialog();
      projectPropertiesDialog = new ProjectPropertiesDialog();
      aboutDialog = new AboutDialog();
    }

    public override string Caption {
      get { return "MiniC# Studio"; }
    }

    /// <summary>
    /// Asks each open document to close with a save prompt. The first one that refuses cancels the
    /// whole project close and stops the loop, and documents closed before it stay closed.
    /// </summary>
    private void ProjectClosing(object sender, System.ComponentModel.CancelEventArgs e) {
      bool close;
      foreach (ProjectItem i in project.Items) {
        if (i.Document != null) {
          close = i.Document.Close(SaveChanges.Prompt);
          if (!close) {
            e.Cancel = true;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Clears run and build state and disables the project commands, without touching Undo, Redo or
    /// CancelCompile.
    /// </summary>
    private void ProjectClosed(object sender, EventArgs e) {
      Runner.Clear();
      ProjectBuilder.ClearBuild();
      Actions["AddNewProjectItem"].IsAvailable = false;
      Actions["AddExistingProjectItem"].IsAvailable = false;
      Actions["ProjectProperties"].IsAvailable = false;
      Actions["CloseProject"].IsAvailable = false;
      Actions["CompileProject"].IsAvailable = false;
      Actions["RunProject"].IsAvailable = false;
    }

    /// <summary>
    /// Enables the same six actions that ProjectClosed disables.
    /// </summary>
    private void ProjectOpened(object sender, EventArgs e) {
      Actions["AddNewProjectItem"].IsAvailable = true;
      Actions["AddExistingProjectItem"].IsAvailable = true;
      Actions["ProjectProperties"].IsAvailable = true;
      Actions["CloseProject"].IsAvailable = true;
      Actions["CompileProject"].IsAvailable = true;
      Actions["RunProject"].IsAvailable = true;
    }

    public Project Project {
      get { return project; }
    }

    public ProjectBuilder ProjectBuilder {
      get { return projectBuilder; }
    }

    public Runner Runner {
      get { return runner; }
    }

    public SelectedItems SelectedItems {
      get { return selectedItems; }
    }

    public ErrorList ErrorList {
      get { return errorList; }
    }

    /// <summary>
    /// If the project close is refused, the base quit is never attempted and false is returned.
    /// </summary>
    public override bool Quit() {
      bool success = project.Close(true);

      if (!success) {
        return false;
      }
      return base.Quit();
    }

    /// <summary>
    /// Order matters: actions must exist before the bars reference them and before the flags below
    /// are set. The status bar starts at 0, 0, while the editor reports one-based positions.
    /// </summary>
    public void Initialize() {
      FillActionList();
      FillActionBarList();
      FillToolWindowsList();
      StatusBar.SetLineColumnCharacter(0, 0, 0);
      Actions["CloseProject"].IsAvailable = false;
      Actions["Undo"].IsAvailable = false;
      Actions["Redo"].IsAvailable = false;
      Actions["AddNewProjectItem"].IsAvailable = false;
      Actions["AddExistingProjectItem"].IsAvailable = false;
      Actions["ProjectProperties"].IsAvailable = false;
      Actions["CompileProject"].IsAvailable = false;
      Actions["CancelCompile"].IsAvailable = false;
      Actions["RunProject"].IsAvailable = false;
    }

    /// <summary>
    /// When a document window becomes active, the selection is replaced by that document's project
    /// item, which is what Save acts on. The cast requires every document window to hold an
    /// MCSStudioDocument. Tool windows leave the selection unchanged.
    /// </summary>
    protected override void OnWindowActivated(ConcreteWindow win) {
      base.OnWindowActivated(win);
      if (win is ConcreteDocumentWindow) {
        SelectedItems.Clear();
        SelectedItems.Add(new SelectedItem(((MCSStudioDocument)((ConcreteDocumentWindow)win).Document).ProjectItem));
      }
    }

    /// <summary>
    /// Ids not matched here, such as Undo or Cut, go to the base handler.
    /// </summary>
    protected override void OnCatchAction(string id) {
      switch (id) {
      case "NewProject":
        DoNewProject();
        return;
      case "OpenProject":
        DoOpenProject();
        return;
      case "CloseProject":
        DoCloseProject();
        return;
      case "AddNewProjectItem":
        DoAddNewProjectItem();
        return;
      case "AddExistingProjectItem":
        DoAddExistingProjectItem();
        return;
      case "ProjectProperties":
        DoProjectProperties();
        return;
      case "Save":
        DoSaveSelectedItems();
        return;
      case "SaveAll":
        // Saves every open document first, then the project file.
        foreach (Document doc in Documents) {
          doc.Save();
        }

        Project.Save();
        return;
      case "Quit":
        DoQuit();
        return;
      case "ErrorList":
        DoActivateErrorList();
        return;
      case "Console":
        DoActivateConsoleWindow();
        return;
      case "ProjectExplorer":
        DoActivateProjectExplorer();
        return;
      case "CompileProject":
        DoCompileProject();
        return;
      case "CancelCompile":
        DoCancelCompile();
        return;
      case "RunProject":
        DoRunProject();
        return;
      case "Disassembly":
        DoDisassembly();
        return;
      case "About":
        DoAbout();
        return;
      case "UsersManual":
        DoUsersManual();
        return;
      case "MiniCSharpReference":
        DoCSharpReference();
        return;
      }

      base.OnCatchAction(id);
    }

    /// <summary>
    /// The dialog is seeded with the current arguments, and only OK writes them back.
    /// </summary>
    private void DoProjectProperties() {
      projectPropertiesDialog.CommandLineArguments = project.CommandLineArguments;
      if (projectPropertiesDialog.ShowDialog(MainForm) == DialogResult.OK) {
        project.CommandLineArguments = projectPropertiesDialog.CommandLineArguments;
      }
    }

    private void DoCSharpReference() {
      OpenHelpFile("MiniCSharpReference.pdf");
    }

    private void DoUsersManual() {
      OpenHelpFile("MiniCSharpApplication.pdf");
    }

    private void OpenHelpFile(string name) {
      // For MiniCSharpReference.pdf this gives programDirectory/help/MiniCSharpReference.pdf,
      // using the platform separator.
      string file = Path.Combine(Path.Combine(Program.programDirectory, "help"), name);
      try {
        // The manual is resolved relative to the program directory. Mono's shell launch never
        // reaches its xdg-open handler, so on Unix the viewer is asked for through xdg-open itself.
        // Failures, such as a missing file or no PDF viewer, are rethrown as DTEException carrying
        // the message text and the file.
        if (Environment.OSVersion.Platform == PlatformID.Unix) {
          Process.Start("xdg-open", "\"" + file + "\"");
        } else {
          Process.Start(file);
        }
      } catch (Exception e) {
        throw new DTEException(e.Message + ": " + file);
      }
    }

    private void DoAbout() {
      aboutDialog.ShowDialog();
    }

    /// <summary>
    /// s starts as null, and += with a null string yields an empty string. If the compiler returns
    /// no code text, nothing is shown; otherwise the code and its disassembly appear in a non-modal
    /// dialog.
    /// </summary>
    private void DoDisassembly() {
      string s = null;

      s += interpreter.GetCodeFilesTexts();

      if (s != null && s.Length > 0) {
        s += "\r\n------------------------------\r\n";
        s += interpreter.Disassembly();
        if (s != null && s.Length > 0) {
          new TextBoxDialog(s).Show();
        }
      }
    }

    private void DoQuit() {
      Quit();
    }

    private void DoActivateErrorList() {
      Windows["ErrorList"].Activate();
    }

    private void DoActivateProjectExplorer() {
      Windows["ProjectExplorer"].Activate();
    }

    private void DoActivateConsoleWindow() {
      Windows["ConsoleWindow"].Activate();
    }

    /// <summary>
    /// Every item is saved before building. The first item that fails to save stops the loop, and
    /// no build starts.
    /// </summary>
    private void DoCompileProject() {
      bool success = true;
      foreach (ProjectItem item in project.Items) {
        if (!item.Save()) {
          success = false;
          break;
        }
      }

      if (success) {
        projectBuilder.StartBuild();
      }
    }

    private void DoCancelCompile() {
      projectBuilder.CancelBuild();
    }

    /// <summary>
    /// Unsaved items don't block a run. Yes saves each item without checking the results, No builds
    /// anyway, and Cancel aborts before anything is built.
    /// </summary>
    private void DoRunProject() {
      bool unsaved = false;
      foreach (ProjectItem item in project.Items) {
        if (!item.Saved) {
          unsaved = true;
          break;
        }
      }

      if (unsaved) {
        DialogResult res = MessageBox.Show("Some of opened documents are not saved.\r\nDo you want to save them all?", "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        switch (res) {
        case DialogResult.Yes:
          foreach (ProjectItem item in project.Items) {
            item.Save();
          }
          break;
        case DialogResult.No:
          break;
        case DialogResult.Cancel:
          return;
        }
      }

      // The run itself waits until ProjectBuilderBuildFinished reports success.
      runAfterBuild = true;
      projectBuilder.StartBuild();
    }

    private void DoErrorListViewErrorAccess(object sender, ErrorAccessEventArgs e) {
      ProjectItem pi = Project.Items[e.CompilerError.File];
      if (pi != null) {
        pi.Open();
        pi.Document.SelectionStart = new Position(e.CompilerError.Position.Line, e.CompilerError.Position.Column);
      }
    }

    /// <summary>
    /// Each of the first two steps aborts the command. The dialog must return OK, and the current
    /// project must agree to close. Only then is the project created and saved.
    /// </summary>
    private void DoNewProject() {
      bool success = true;
      DialogResult res;

      // Project - New Dialog
      res = newProjectDialog.ShowDialog();
      success = (res == DialogResult.OK);
      if (!success) {
        return;
      }

      // zatvori tekuci projekat
      success = project.Close(true);
      if (!success) {
        return;
      }

      // napravi novi projekat
      string directory = newProjectDialog.Directory;
      if (newProjectDialog.CreateFolderForProject) {
        // Directory Work with project name Demo gives Work/Demo.
        directory = Path.Combine(directory, newProjectDialog.ProjectName);
      }
      success = Project.Create(directory, newProjectDialog.ProjectName);
      Project.Save();
    }

    /// <summary>
    /// The file dialog is shared with DoAddExistingProjectItem, so every property that differs is
    /// set again before each show. The current project is closed only after a file is chosen, and a
    /// refused close leaves it open.
    /// </summary>
    private void DoOpenProject() {
      openFileDialog.Filter = "Mini C# Projects|*.mcsproj|All files|*.*";
      openFileDialog.AddExtension = true;
      openFileDialog.DefaultExt = "mcsproj";
      openFileDialog.Multiselect = false;
      openFileDialog.Title = "Open project ...";
      DialogResult res = openFileDialog.ShowDialog();
      if (res == DialogResult.OK) {
        bool success = project.Close(true);
        if (!success) {
          return;
        }
        Project.Open(openFileDialog.FileName);
      }
    }

    /// <summary>
    /// The compiler's state is cleared only when this close succeeds.
    /// </summary>
    private void DoCloseProject() {
      if (Project.Close(true)) {
        interpreter.Clear();
      }
    }

    private void DoAddNewProjectItem() {
      // The name field is reset to the bare extension on every use.
      newProjectItemDialog.ItemName = ".mcs";
      DialogResult res = newProjectItemDialog.ShowDialog();
      if (res == DialogResult.OK) {
        Project.Items.AddNew(newProjectItemDialog.ItemName);
      }
    }

    private void DoAddExistingProjectItem() {
      openFileDialog.Filter = "Mini C# Files|*.mcs|All files|*.*";
      openFileDialog.AddExtension = true;
      openFileDialog.DefaultExt = "mcs";
      openFileDialog.Multiselect = true;
      openFileDialog.Title = "Add existing item";
      DialogResult res = openFileDialog.ShowDialog();
      if (res == DialogResult.OK) {
        // Multiselect is on, so each chosen file is added in FileNames order.
        foreach (string item in openFileDialog.FileNames) {
          Project.Items.AddExisting(item);
        }
      }
    }

    /// <summary>
    /// Each selected entry is either the project or one of its items, and only unsaved ones are
    /// written.
    /// </summary>
    private void DoSaveSelectedItems() {
      foreach (SelectedItem item in SelectedItems) {
        if (item.Project != null) {
          if (!item.Project.Saved) {
            item.Project.Save();
          }
        } else if (item.ProjectItem != null) {
          if (!item.ProjectItem.Saved) {
            item.ProjectItem.Save();
          }
        }
      }
    }

    /// <summary>
    /// Compile and Run stay disabled and Cancel enabled until BuildFinished restores them.
    /// </summary>
    private void ProjectBuilderBuildStarted() {
      Actions["RunProject"].IsAvailable = false;
      Actions["CompileProject"].IsAvailable = false;
      Actions["CancelCompile"].IsAvailable = true;
    }

    /// <summary>
    /// On failure the error list is brought forward. On success a pending run is cleared, and the
    /// console window is activated before the runner starts.
    /// </summary>
    private void ProjectBuilderBuildFinished(bool success) {
      Actions["RunProject"].IsAvailable = true;
      Actions["CompileProject"].IsAvailable = true;
      Actions["CancelCompile"].IsAvailable = false;
      if (!success) {
        Windows["ErrorList"].Activate();
      } else if (runAfterBuild) {
        runAfterBuild = false;
        Debug.Assert(Windows["ConsoleWindow"] != null);
        Windows["ConsoleWindow"].Activate();
        Runner.StartApp();
      }
    }

    /// <summary>
    /// A running program blocks Compile and Run until RunnerStopped re-enables them.
    /// </summary>
    private void RunnerStarted(Runner runner) {
      Actions["CompileProject"].IsAvailable = false;
      Actions["RunProject"].IsAvailable = false;
    }

    private void RunnerStopped(Runner runner) {
      Actions["CompileProject"].IsAvailable = true;
      Actions["RunProject"].IsAvailable = true;
    }

    /// <summary>
    /// Sets the control name and default size inside a suspended layout.
    /// </summary>
    private void InitializeComponent() {
      this.SuspendLayout();
      // 
      // MiniCSharpDTE
      // 
      this.Name = "MiniCSharpDTE";
      this.Size = new System.Drawing.Size(729, 439);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Registers the three tool windows under the ids that the Do methods and
    /// ProjectBuilderBuildFinished look up. Only the project explorer receives a back reference to
    /// its window. The explorer and the error list are activated here; the console window starts
    /// floating and is not activated.
    /// </summary>
    private void FillToolWindowsList() {
      // Project explorer
      ProjectExplorerControl pec = new ProjectExplorerControl(this);
      ToolWindow win;
      win = Windows.CreateToolWindow("ProjectExplorer", "Project Explorer", pec);
      pec.Window = win;
      win.TabPicture = Resources.ProjectExplorerIcon;
      win.DockPosition = DockPosition.Right;
      win.Activate();

      // Console window
      ConsoleWindowControl cwc = new ConsoleWindowControl(this);
      win = Windows.CreateToolWindow("ConsoleWindow", "Console Window", cwc);
      win.TabPicture = Resources.OutputIcon;
      win.Size = new System.Drawing.Size(500, 320);
      win.Location = new Point(250, 200);
      win.IsFloating = true;
      win.DockPosition = DockPosition.Bottom;

      // MCS Error list
      ErrorListView elv = new ErrorListView(this);
      // Error selections in the list are routed to DoErrorListViewErrorAccess, which opens the
      // file at the error position.
      elv.ErrorAccess += DoErrorListViewErrorAccess;
      win = Windows.CreateToolWindow("ErrorList", "Error List", elv);
      win.TabPicture = Resources.ErrorListIcon;
      win.Size = new System.Drawing.Size(500, 250);
      win.Location = new Point(250, 200);
      win.DockPosition = DockPosition.Bottom;
      win.Activate();
    }

    /// <summary>
    /// Looks every action up by id, so each id must already be registered. One action can sit in
    /// several bars, such as AddNewProjectItem in the Project menu and the project context menu.
    /// </summary>
    private void FillActionBarList() {
      ActionBar menuBar = ActionBars.Add(ActionBarType.MenuBar, "MenuBar", "Menus");

      ActionBarPopup fileBar = menuBar.Controls.AddPopup("File", "File");
      fileBar.Controls.AddButton(Actions["NewProject"]);
      fileBar.Controls.AddButton(Actions["OpenProject"]);
      fileBar.Controls.AddButton(Actions["CloseProject"]);
      fileBar.Controls.AddButton(Actions["Close"], "Close Current Document");
      fileBar.Controls.AddButton(Actions["Save"]);
      fileBar.Controls.AddButton(Actions["SaveAll"]);
      fileBar.Controls.AddButton(Actions["Quit"]);

      ActionBarPopup editBar = menuBar.Controls.AddPopup("Edit", "Edit");
      editBar.Controls.AddButton(Actions["Undo"]);
      editBar.Controls.AddButton(Actions["Redo"]);
      editBar.Controls.AddButton(Actions["Cut"]);
      editBar.Controls.AddButton(Actions["Copy"]);
      editBar.Controls.AddButton(Actions["Paste"]);
      editBar.Controls.AddButton(Actions["Delete"]);
      editBar.Controls.AddButton(Actions["Find"]);
      editBar.Controls.AddButton(Actions["Replace"]);

      ActionBarPopup viewBar = menuBar.Controls.AddPopup("View", "View");
      viewBar.Controls.AddButton(Actions["ProjectExplorer"]);
      viewBar.Controls.AddButton(Actions["ErrorList"]);
      viewBar.Controls.AddButton(Actions["Console"]);

      ActionBarPopup projectBar = menuBar.Controls.AddPopup("Project", "Project");
      projectBar.Controls.AddButton(Actions["AddNewProjectItem"]);
      projectBar.Controls.AddButton(Actions["AddExistingProjectItem"]);
      projectBar.Controls.AddButton(Actions["ProjectProperties"], "Program arguments");

      ActionBarPopup buildBar = menuBar.Controls.AddPopup("Compile", "Compile");
      buildBar.Controls.AddButton(Actions["CompileProject"]);
      buildBar.Controls.AddButton(Actions["CancelCompile"], "Cancel");
      buildBar.Controls.AddButton(Actions["RunProject"]);

      ActionBarPopup debugBar = menuBar.Controls.AddPopup("Debug", "Debug");
      debugBar.Controls.AddButton(Actions["Disassembly"]);

      ActionBarPopup windowBar = menuBar.Controls.AddPopup("Window", "Window");
      windowBar.Controls.AddButton(Actions["HideTool"]);
      windowBar.Controls.AddButton(Actions["DockToolLeft"]);
      windowBar.Controls.AddButton(Actions["DockToolRight"]);
      windowBar.Controls.AddButton(Actions["DockToolTop"]);
      windowBar.Controls.AddButton(Actions["DockToolBottom"]);
      windowBar.Controls.AddButton(Actions["DockToolCenter"]);

      ActionBarPopup helpBar = menuBar.Controls.AddPopup("Help", "Help");
      helpBar.Controls.AddButton(Actions["UsersManual"]);
      helpBar.Controls.AddButton(Actions["MiniCSharpReference"]);
      helpBar.Controls.AddButton(Actions["About"]);

      ActionBar standardBar = ActionBars.Add(ActionBarType.Normal, "StandardBar", "Standard", 3, 24);
      standardBar.Controls.AddButton(Actions["NewProject"]);
      standardBar.Controls.AddButton(Actions["OpenProject"]);
      standardBar.Controls.AddButton(Actions["Save"]);
      standardBar.Controls.AddButton(Actions["SaveAll"]);
      standardBar.Controls.AddButton(Actions["Undo"]);
      standardBar.Controls.AddButton(Actions["Redo"]);

      ActionBar buildBarBar = ActionBars.Add(ActionBarType.Normal, "BuildBar", "Build", 130, 24);
      buildBarBar.Controls.AddButton(Actions["CompileProject"]);
      buildBarBar.Controls.AddButton(Actions["RunProject"]);
      buildBarBar.Controls.AddButton(Actions["CancelCompile"]);

      ActionBar projectItemContextMenu=ActionBars.Add(ActionBarType.Popup, "ProjectItemContextMenu", "Project Item Context Menu");
      projectItemContextMenu.Controls.AddButton(Actions["Rename"]);
      projectItemContextMenu.Controls.AddButton(Actions["Delete"]);
      projectItemContextMenu.Controls.AddButton(Actions["ExcludeItemFromProject"]);

      ActionBar projectContextMenu=ActionBars.Add(ActionBarType.Popup, "ProjectContextMenu", "Project Context Menu");
      projectContextMenu.Controls.AddButton(Actions["AddNewProjectItem"]);
      projectContextMenu.Controls.AddButton(Actions["AddExistingProjectItem"]);
      projectContextMenu.Controls.AddButton(Actions["Rename"]);
      projectContextMenu.Controls.AddButton(Actions["ProjectProperties"], "Program arguments");
    }

    /// <summary>
    /// Close, Rename-independent HideTool and the DockTool ids are used by FillActionBarList but
    /// not added here, so they must already exist when it runs.
    /// </summary>
    private void FillActionList() {
      Actions.Add("NewProject", "New project", Resources.NewProjectIcon);
      Actions.Add("OpenProject", "Open project", Resources.OpenIcon);
      Actions.Add("CloseProject", "Close project");
      Actions.Add("Save", "Save selected items", Resources.SaveIcon);
      Actions.Add("SaveAll", "Save All", Resources.SaveAllIcon);
      Actions.Add("Quit", "Exit");
      Actions.Add("Undo", "Undo last action", Resources.UndoIcon);
      Actions.Add("Redo", "Redo last action", Resources.RedoIcon);
      Actions.Add("Find", "Find", Resources.FindIcon);
      Actions.Add("Replace", "Replace", Resources.ReplaceIcon);
      Actions.Add("Cut", "Cut", Resources.CutIcon);
      Actions.Add("Copy", "Copy", Resources.CopyIcon);
      Actions.Add("Paste", "Paste", Resources.PasteIcon);
      Actions.Add("Delete", "Delete", Resources.DeleteIcon);
      Actions.Add("ExcludeItemFromProject", "Exclude From Project");
      Actions.Add("Rename", "Rename");

      Actions.Add("ProjectExplorer", "Project Explorer", Resources.ProjectExplorerIcon);
      Actions.Add("ErrorList", "Error List", Resources.ErrorListIcon);
      Actions.Add("Console", "Console Window", Resources.OutputIcon);
      Actions.Add("AddNewProjectItem", "Add new file", Resources.NewItemIcon);
      Actions.Add("AddExistingProjectItem", "Add existing file", Resources.NewItemIcon);
      Actions.Add("ProjectProperties", "Properties", Resources.PropertiesIcon);

      Actions.Add("CompileProject", "Compile project", Resources.BuildIcon);
      Actions.Add("CancelCompile", "Cancel Compile", Resources.CancelBuildIcon);
      Actions.Add("RunProject", "Run project", Resources.RunIcon);
      Actions.Add("Disassembly", "Dissassembly compiled code");

      Actions.Add("UsersManual", "User's Manual");
      Actions.Add("MiniCSharpReference", "Mini C# Reference");
      Actions.Add("About", "About Mini C# Studio");
    }

    /// <summary>
    /// Builds a plain-text crash report separated by dashed lines. It holds the time, the
    /// exception, the full text of every open document, the project and each item's saved state,
    /// every process thread, then the compiler's code texts and disassembly.
    /// </summary>
    internal string GetOnExceptionMessage(Exception e) {
      string s = null;
      // Time
      s += DateTime.Now.ToLongTimeString();
      s += "\r\n-----------------------\r\n";
      // MCS Exception
      s += e.ToString();
      s += "\r\n-----------------------\r\n";
      // Documents
      foreach (Document d in Documents) {
        s += string.Format("Document '{0}' \r\n---\r\n{1}\r\n\r\n", d.FullName, d.Text);
      }
      // Project
      s += string.Format("Project '{0}' saved :{1}\r\n",Project.FileName,Project.Saved);
      foreach (ProjectItem pi in Project.Items) {
        s += string.Format("ProjectItem '{0}' saved {1} document {2}\r\n\r\n",pi.FileName,pi.Saved,pi.Document);
      }
      s += "\r\n-----------------------\r\n";
      // Threads
      foreach (ProcessThread t in Process.GetCurrentProcess().Threads) {
        s += string.Format("Thread id {0} state {1}\r\n\r\n", t.Id, t.ThreadState);
      }

      s += "\r\n-----------------------\r\n";

      s += interpreter.GetCodeFilesTexts();

      s += "\r\n-----------------------\r\n";

      s += interpreter.Disassembly();

      return (s);
    }
  }
}
