/*
 * Shows the open project as a tree with one root node tagged with the project and one child node
 * per project item, kept sorted by file name. Project and item events add, remove and rename
 * nodes. Selecting a node replaces the environment's selected items, double-clicking opens an
 * item, right-clicking shows the project or item context menu, and label edits rename the project
 * or item. Once given a tool window, the control answers that window's Rename,
 * ExcludeItemFromProject and Delete actions against the selected node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace MiniCSharpStudio
{
  internal class ProjectExplorerControl : UserControl
  {
    TreeNode projectNode;
    MiniCSharpDTE dte;
    Image image;
    DTEnv.ToolWindow window;

    /// <summary>
    /// This constructor only builds the layout. No project events are hooked and dte stays null, so
    /// the handlers that use dte need the other constructor.
    /// </summary>
    internal ProjectExplorerControl()
    {
      InitializeComponent();
    }

    public ProjectExplorerControl(MiniCSharpDTE dte)
    {
      this.dte = dte;

      InitializeComponent();
      image = Resources.ProjectExplorerIcon;

      dte.Project.Opened += new EventHandler(ProjectOpened);
      dte.Project.Closed += new EventHandler(ProjectClosed);
      dte.Project.Renamed += new EventHandler(ProjectRenamed);
      dte.Project.Items.ItemAdded += new EventHandler(ProjectItemsItemAdded);
      dte.Project.Items.ItemRemoved += new EventHandler(ProjectItemsItemRemoved);
      dte.Project.Items.ItemRenamed += new EventHandler(ProjectItemsItemRenamed);

      // The root node is created once and reused: it is added to the tree on each open and dropped
      // by Clear on close.
      projectNode = new TreeNode();
      projectNode.Tag = dte.Project;
    }

    public DTEnv.ToolWindow Window
    {
      get { return window; }
      set 
      {
        // Moves the CatchingAction subscription from the old window to the new one, so only the
        // current window routes actions here. Assigning the same window again does nothing.
        if (value != window)
        {
          if (window != null)
          {
            window.CatchingAction -= WinCatchingAction;
          }
          window = value;
          if (window != null)
          {
            window.CatchingAction += WinCatchingAction;
          }
        }
      }
    }

    /// <summary>
    /// Returns true for its three ids even when no node or no item is selected, so the action is
    /// consumed without effect. Other ids return false, which lets the environment handle them.
    /// </summary>
    private bool WinCatchingAction(string s)
    {
      switch (s)
      {
        case "Rename":
          if (treeView.SelectedNode != null) 
            treeView.SelectedNode.BeginEdit();
          return true;
        case "ExcludeItemFromProject":
          if (treeView.SelectedNode != null && treeView.SelectedNode.Tag is ProjectItem) 
            dte.Project.Items.Remove(((ProjectItem)treeView.SelectedNode.Tag).FileName);
          return true;
        case "Delete":
          if (treeView.SelectedNode != null && treeView.SelectedNode.Tag is ProjectItem)
            dte.Project.Items.Delete(((ProjectItem)treeView.SelectedNode.Tag).FileName);
          return true;
        default:
          break;
      }
      return false;
    }

    private void ProjectOpened(object sender, EventArgs e)
    {
      Project prj = (Project)sender;
      projectNode.Text = prj.Name;
      treeView.Nodes.Add(projectNode);
    }

    private void ProjectClosed(object sender, EventArgs e)
    {
      treeView.Nodes.Clear();
    }

    private void ProjectRenamed(object sender, EventArgs e)
    {
      Project prj = (Project)sender;
      projectNode.Text = prj.Name;
    }

    private void ProjectItemsItemAdded(object sender, EventArgs e)
    {
      ProjectItem item = (ProjectItem)sender;
      int i = 0;
      // Finds the first child whose file name sorts at or after the new one by string CompareTo.
      // For example, with b.cs and d.cs present, c.cs stops at index 1 and lands between them.
      foreach (TreeNode node in projectNode.Nodes)
      {
        if (((ProjectItem)node.Tag).FileName.CompareTo(item.FileName) >= 0)
          break;
        ++i;
      }

      TreeNode n = new TreeNode();
      n.Tag = item;
      n.Text = item.Name;

      projectNode.Nodes.Insert(i, n);
      projectNode.Expand();
    }

    private void ProjectItemsItemRemoved(object sender, EventArgs e)
    {
      // Matches by reference to the item that raised the event and removes only the first match.
      // The break also ends enumeration right after the collection changes.
      foreach (TreeNode node in projectNode.Nodes)
      {
        if (node.Tag == sender)
        {
          node.Remove();
          break;
        }
      }
    }

    private void ProjectItemsItemRenamed(object sender, EventArgs e)
    {
      // Every node tagged with the renamed item gets its new name.
      foreach (TreeNode node in projectNode.Nodes)
      {
        if (node.Tag == sender)
          node.Text = ((ProjectItem)sender).Name;
      }
    }

    #region events

    private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      if (e.Node.IsSelected)
      {
        // Any node other than the root is taken to carry a ProjectItem tag.
        if (e.Node == projectNode)
        {
          dte.SelectedItems.Clear();
          dte.SelectedItems.Add(new SelectedItem((Project)e.Node.Tag));
        }
        else
        {
          dte.SelectedItems.Clear();
          dte.SelectedItems.Add(new SelectedItem((ProjectItem)e.Node.Tag));
        }
      }
    }

    private void treeView_DoubleClick(object sender, EventArgs e)
    {
      TreeNode node = treeView.SelectedNode;
      if (node != null && node.Tag is ProjectItem) 
      {
        ((ProjectItem)node.Tag).Open();
      }
    }

    private void DoMouseUp(object sender, MouseEventArgs e)
    {
      // DoMouseDown has already moved the selection to the node under the cursor. The menus are
      // looked up by name among the action bars and cast to ContextMenuStrip.
      if (e.Button == MouseButtons.Right && treeView.SelectedNode != null)
      {
        if (treeView.SelectedNode.Tag is ProjectItem)
        {
          ((ContextMenuStrip)dte.ActionBars["ProjectItemContextMenu"]).Show((Control)sender, new Point(e.X, e.Y));
        }
        else if (treeView.SelectedNode.Tag is Project)
        {
          ((ContextMenuStrip)dte.ActionBars["ProjectContextMenu"]).Show((Control)sender, new Point(e.X, e.Y));
        }
      }
    }

    private void DoMouseDown(object sender, MouseEventArgs e)
    {
      // Selects the node under the pointer for any button, so the right-click menus act on that
      // node. Clicking empty space sets SelectedNode to null.
      treeView.SelectedNode = treeView.GetNodeAt(e.Location);
    }

    private void DoAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
    { 
      // Label is null when the edit ends without a change, and nothing is renamed then.
      if (!e.CancelEdit && e.Label != null)
      {
        if (e.Node.Tag is Project)
        {
          ((Project)e.Node.Tag).Name = e.Label;
        }
        else if (e.Node.Tag is ProjectItem)
        {
          ((ProjectItem)e.Node.Tag).Name = e.Label;
        }
      }
    }
 
    #endregion

    #region Designer Stuff

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private IContainer components;
    private TreeView treeView;

    private void InitializeComponent()
    {
      this.treeView = new System.Windows.Forms.TreeView();
      this.SuspendLayout();
      // 
      // treeView
      // 
      this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.treeView.ForeColor = System.Drawing.SystemColors.ControlText;
      this.treeView.FullRowSelect = true;
      this.treeView.LabelEdit = true;
      this.treeView.Location = new System.Drawing.Point(0, 0);
      this.treeView.Name = "treeView";
      this.treeView.Size = new System.Drawing.Size(291, 452);
      this.treeView.TabIndex = 0;
      this.treeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
      this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.DoAfterLabelEdit);
      this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
      this.treeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DoMouseUp);
      this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DoMouseDown);
      // 
      // ProjectExplorerControl
      // 
      this.Controls.Add(this.treeView);
      this.Name = "ProjectExplorerControl";
      this.Size = new System.Drawing.Size(291, 452);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
