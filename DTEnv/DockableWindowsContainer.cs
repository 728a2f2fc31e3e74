using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;

namespace DTEnv
{
  /// <summary>
  /// A user control that represents a parent window which contains
  /// all of the actual dockable windows.  Usually, the container will be
  /// added as a child control to a Form.
  /// </summary>
  internal class DockableWindowsContainer : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// The floating tool windows that exist somewhere in the user Control
    /// </summary>
    public List<FloatingToolWindow> FloatingToolWindows
    {
      // Returns the live list, so changes made by callers change which floating windows the
      // container tracks.
      get { return floatingTools; }
    }

    /// <summary>
    /// The actual main window that holds documents
    /// </summary>
    public DocumentOrToolWindowsFrame CentralWindowFrame
    {
      get { return centralWindowFrame; }
    }

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// The left tool window frame where tools can be placed
    /// </summary>
    private ToolWindowsFrame leftToolWindowFrame;
    private System.Windows.Forms.Splitter leftSplitter;
    private ToolWindowsFrame rightToolWindowFrame;
    private System.Windows.Forms.Splitter rightSplitter;
    private ToolWindowsFrame topToolWindowFrame;
    private System.Windows.Forms.Splitter topSplitter;
    private ToolWindowsFrame bottomToolWindowFrame;
    private System.Windows.Forms.Splitter bottomSplitter;
    private DocumentOrToolWindowsFrame centralWindowFrame;


    
    private List<FloatingToolWindow> floatingTools;
    private ConcreteDTE dte;
    
    /// <summary>
    /// Do not call, internal construtor
    /// </summary>
    public DockableWindowsContainer()
    {
      floatingTools = new List<FloatingToolWindow>();
      // Docking follows the Controls.Add order in InitializeComponent: the last control added
      // docks first, so the left and right frames take full height and the central Fill frame gets
      // what remains.
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.leftSplitter = new System.Windows.Forms.Splitter();
      this.rightSplitter = new System.Windows.Forms.Splitter();
      this.topSplitter = new System.Windows.Forms.Splitter();
      this.bottomSplitter = new System.Windows.Forms.Splitter();
      this.centralWindowFrame = new DTEnv.DocumentOrToolWindowsFrame();
      this.bottomToolWindowFrame = new DTEnv.ToolWindowsFrame();
      this.topToolWindowFrame = new DTEnv.ToolWindowsFrame();
      this.rightToolWindowFrame = new DTEnv.ToolWindowsFrame();
      this.leftToolWindowFrame = new DTEnv.ToolWindowsFrame();
      this.SuspendLayout();

      // 
      // leftSplitter
      // 
      this.leftSplitter.Location = new System.Drawing.Point(150, 0);
      this.leftSplitter.Name = "leftSplitter";
      this.leftSplitter.Size = new System.Drawing.Size(3, 501);
      this.leftSplitter.TabIndex = 1;
      this.leftSplitter.TabStop = false;
      this.leftSplitter.Visible = false;
      // 
      // rightSplitter
      // 
      this.rightSplitter.Dock = System.Windows.Forms.DockStyle.Right;
      this.rightSplitter.Location = new System.Drawing.Point(589, 0);
      this.rightSplitter.Name = "rightSplitter";
      this.rightSplitter.Size = new System.Drawing.Size(3, 501);
      this.rightSplitter.TabIndex = 3;
      this.rightSplitter.TabStop = false;
      this.rightSplitter.Visible = false;
      // 
      // topSplitter
      // 
      this.topSplitter.Dock = System.Windows.Forms.DockStyle.Top;
      this.topSplitter.Location = new System.Drawing.Point(153, 150);
      this.topSplitter.Name = "topSplitter";
      this.topSplitter.Size = new System.Drawing.Size(436, 3);
      this.topSplitter.TabIndex = 5;
      this.topSplitter.TabStop = false;
      this.topSplitter.Visible = false;
      // 
      // bottomSplitter
      // 
      this.bottomSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.bottomSplitter.Location = new System.Drawing.Point(153, 348);
      this.bottomSplitter.Name = "bottomSplitter";
      this.bottomSplitter.Size = new System.Drawing.Size(436, 3);
      this.bottomSplitter.TabIndex = 7;
      this.bottomSplitter.TabStop = false;
      this.bottomSplitter.Visible = false;
      // 
      // centralWindowFrame
      // 
      this.centralWindowFrame.Active = false;
      this.centralWindowFrame.BackColor = System.Drawing.SystemColors.ControlDark;
      this.centralWindowFrame.Dock = System.Windows.Forms.DockStyle.Fill;
      this.centralWindowFrame.Location = new System.Drawing.Point(153, 153);
      this.centralWindowFrame.Name = "centralWindowFrame";
      this.centralWindowFrame.Size = new System.Drawing.Size(436, 195);
      this.centralWindowFrame.TabIndex = 8;
      this.centralWindowFrame.WindowAdded += new System.EventHandler(WindowFrameWindowAdded);
      this.centralWindowFrame.WindowRemoved += new System.EventHandler(WindowFrameWindowRemoved);

      // 
      // bottomToolWindowFrame
      // 
      this.bottomToolWindowFrame.Active = false;
      this.bottomToolWindowFrame.BackColor = System.Drawing.SystemColors.Control;
      this.bottomToolWindowFrame.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.bottomToolWindowFrame.Location = new System.Drawing.Point(153, 351);
      this.bottomToolWindowFrame.Name = "bottomToolWindowFrame";
      this.bottomToolWindowFrame.Size = new System.Drawing.Size(436, 150);
      this.bottomToolWindowFrame.TabIndex = 6;
      this.bottomToolWindowFrame.Visible = false;
      this.bottomToolWindowFrame.WindowAdded += new System.EventHandler(WindowFrameWindowAdded);
      this.bottomToolWindowFrame.WindowRemoved += new System.EventHandler(WindowFrameWindowRemoved);

      // 
      // topToolWindowFrame
      // 
      this.topToolWindowFrame.Active = false;
      this.topToolWindowFrame.BackColor = System.Drawing.SystemColors.Control;
      this.topToolWindowFrame.Dock = System.Windows.Forms.DockStyle.Top;
      this.topToolWindowFrame.Location = new System.Drawing.Point(153, 0);
      this.topToolWindowFrame.Name = "topToolWindowFrame";
      this.topToolWindowFrame.Size = new System.Drawing.Size(436, 150);
      this.topToolWindowFrame.TabIndex = 4;
      this.topToolWindowFrame.Visible = false;
      this.topToolWindowFrame.WindowAdded += new System.EventHandler(WindowFrameWindowAdded);
      this.topToolWindowFrame.WindowRemoved += new System.EventHandler(WindowFrameWindowRemoved);

      // 
      // rightToolWindowFrame
      // 
      this.rightToolWindowFrame.Active = false;
      this.rightToolWindowFrame.BackColor = System.Drawing.SystemColors.Control;
      this.rightToolWindowFrame.Dock = System.Windows.Forms.DockStyle.Right;
      this.rightToolWindowFrame.Location = new System.Drawing.Point(592, 0);
      this.rightToolWindowFrame.Name = "rightToolWindowFrame";
      this.rightToolWindowFrame.Size = new System.Drawing.Size(150, 501);
      this.rightToolWindowFrame.TabIndex = 2;
      this.rightToolWindowFrame.Visible = false;
      this.rightToolWindowFrame.WindowAdded += new System.EventHandler(WindowFrameWindowAdded);
      this.rightToolWindowFrame.WindowRemoved += new System.EventHandler(WindowFrameWindowRemoved);

      // 
      // leftToolWindowFrame
      // 
      this.leftToolWindowFrame.Active = false;
      this.leftToolWindowFrame.BackColor = System.Drawing.SystemColors.Control;
      this.leftToolWindowFrame.Dock = System.Windows.Forms.DockStyle.Left;
      this.leftToolWindowFrame.Location = new System.Drawing.Point(0, 0);
      this.leftToolWindowFrame.Name = "leftToolWindowFrame";
      this.leftToolWindowFrame.Size = new System.Drawing.Size(150, 501);
      this.leftToolWindowFrame.TabIndex = 0;
      this.leftToolWindowFrame.Visible = false;
      this.leftToolWindowFrame.WindowAdded += new System.EventHandler(WindowFrameWindowAdded);
      this.leftToolWindowFrame.WindowRemoved += new System.EventHandler(WindowFrameWindowRemoved);
      // 
      // DockableWindowsContainer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.centralWindowFrame);
      this.Controls.Add(this.bottomSplitter);
      this.Controls.Add(this.bottomToolWindowFrame);
      this.Controls.Add(this.topSplitter);
      this.Controls.Add(this.topToolWindowFrame);
      this.Controls.Add(this.rightSplitter);
      this.Controls.Add(this.rightToolWindowFrame);
      this.Controls.Add(this.leftSplitter);
      this.Controls.Add(this.leftToolWindowFrame);
      this.Name = "DockableWindowsContainer";
      this.Size = new System.Drawing.Size(742, 501);
      this.ResumeLayout(false);
      
    }
    #endregion

    /// <summary>
    /// Tells the user control about it's DTE environment and initalizes
    /// its child controls with that environment
    /// </summary>
    /// <param name="dte">The ConcreteDTE this is initalized with</param>
    public void SetDTE(ConcreteDTE dte)
    {
      // Call before positioning tools, because PositionToolWindow hands this dte to every new
      // FloatingToolWindow.
      this.dte = dte;
      topToolWindowFrame.SetDTE(dte);
      bottomToolWindowFrame.SetDTE(dte);
      leftToolWindowFrame.SetDTE(dte);
      rightToolWindowFrame.SetDTE(dte);
      
      centralWindowFrame.SetDTE(dte);
    }

    /// <summary>
    /// Called by the Console to do the postioning of a tool.  Use this instead
    /// of adding a tool to a window
    /// </summary>
    /// <param name="win"></param>
    public void PositionToolWindow (ConcreteToolWindow win)
    {
      // Detach first so a tool never sits in two frames at once.
      if (win.WindowsFrame != null)
      {
        win.WindowsFrame.RemoveWindow(win);
      }

      // Any existing floating host for this tool is closed and dropped. Only the first match is
      // removed, since at most one should exist, and the break keeps the captured count from
      // running past the shortened list.
      int count = floatingTools.Count;
      for (int i = 0; i < count; ++i)
      {
        FloatingToolWindow floatWin = floatingTools[i];
        if (floatWin.ToolWindow == win)
        {
          //hide the window
          floatWin.Close();

          //remove it from the list
          floatingTools.RemoveAt(i);

          // this was the first instance of the tool - that's all that
          // should exist
          break;
        }
      }

      if (win.IsFloating)
      {
        if (win.WindowsFrame != null)
          win.WindowsFrame.RemoveWindow(win);

        // add it to the floating window  
        FloatingToolWindow floatingWin = new FloatingToolWindow(win,dte);
        FloatingToolWindows.Add(floatingWin);
        // Showing with the main form as owner keeps the floating window above it and minimises it
        // along with it.
        floatingWin.Show(this.FindForm());
      }
      else
      {
        // A DockPosition outside these five cases leaves the tool detached and unplaced.
        switch (win.DockPosition)
        {
          case DockPosition.Left:
            {
              leftToolWindowFrame.AddWindow(win);
              break;
            }
          case DockPosition.Right:
            {
              rightToolWindowFrame.AddWindow(win);
              break;
            }
          case DockPosition.Top:
            {
              topToolWindowFrame.AddWindow(win);
              break;
            }
          case DockPosition.Bottom:
            {
              bottomToolWindowFrame.AddWindow(win);
              break;
            }
          case DockPosition.Center:
            {
              centralWindowFrame.AddWindow(win);
              break;
            }
        }
      }
    }

    /// <summary>
    /// Called by the Console to do the postioning of a tool.  Use this instead
    /// of adding a window to a window
    /// </summary>
    /// <param name="win"></param>
    public void AddDocumentWindow(ConcreteDocumentWindow win)
    {
      if (win.WindowsFrame != null)
        win.WindowsFrame.RemoveWindow(win);

      // Document windows always go to the central frame, whatever frame held them before.
      centralWindowFrame.AddWindow(win);
    }


    /// <summary>
    /// Internal handler.  Called when a child WindowsFrame gets a window added to it
    /// </summary>
    private void WindowFrameWindowAdded(object sender, EventArgs e)
    {
      WindowsFrame frame = (WindowsFrame)sender;

      //show the frame and splitter since it's got a window
      if (frame.WindowsCount == 1 && frame != centralWindowFrame)
      {
        // A count of 1 means the first window just arrived. The central frame is excluded because
        // it stays visible and has no splitter; GetSplitter would return null for it.
        GetSplitter(frame).Visible = true;
        frame.Visible = true;
      }
    }

    /// <summary>
    /// Internal handler.  Called when a child WindowsFrame gets a window removed from it
    /// </summary>
    private void WindowFrameWindowRemoved(object sender, EventArgs e)
    {
      WindowsFrame frame = (WindowsFrame)sender;

      //hide the frame and splitter since it doesn't have a window
      if (frame.WindowsCount == 0 && frame != centralWindowFrame)
      {
        // Hidden again once the last window leaves.
        frame.Visible = false;
        GetSplitter(frame).Visible = false;
      }
      
    }

    /// <summary>
    /// Internal Method.  Returns the splitter given the child frame
    /// </summary>
    /// <param name="winFrame"></param>
    /// <returns></returns>
    private Splitter GetSplitter(WindowsFrame winFrame)
    {
      if (winFrame == leftToolWindowFrame)
        return leftSplitter;

      if (winFrame == rightToolWindowFrame)
        return rightSplitter;

      if (winFrame == topToolWindowFrame)
        return topSplitter;

      if (winFrame == bottomToolWindowFrame)
        return bottomSplitter;
      
      // Null for the central frame; callers exclude that frame before using the result.
      return null;
    }

    internal void SelectWindow(ConcreteToolWindow tool)
    {
      // Docked tools are selected through their frame; otherwise every floating host showing this
      // tool is activated.
      if (tool.WindowsFrame != null)
      {
        tool.WindowsFrame.SelectWindow(tool);
      }
      else
      {
        //be sure to also check floating windows
        foreach (FloatingToolWindow win in floatingTools)
        {
          if (win.ToolWindow == tool)
          {
            win.Activate();
          }
        }
      }
   
    }
  }
}
