using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;

using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.IO;
using System.Threading;

using DTEnv;

namespace MiniCSharpStudio
{
	/// <summary>
	/// A console, representing a input/output stream for a currently running 
	/// mini-C# program.
	/// </summary>
	internal class ConsoleWindowControl : System.Windows.Forms.UserControl
	{
		#region Private delegates
		private delegate void AppendTextDelegate(string text);
		#endregion

		#region Private controls
		/// <summary>
		/// The reading thread reuses this buffer for every Read; its length must stay at least the
		/// 1024 passed in RunReading.
		/// </summary>
		private char[] buffer = new char[1024];
		#endregion

		#region Required designer variable.
		private System.ComponentModel.IContainer components;
		#endregion

		#region Private controls
		private ToolStrip toolStrip1;
		private ToolStripButton toolStripButton1;
		private RichTextBox richTextBox1;
		#endregion


		#region Private fields
		/// <summary>
		/// Index where the user's pending input begins; text before it is program output and is
		/// protected from editing.
		/// </summary>
		int startPosition;
		StreamWriter output;
		StreamReader input;
		Thread readingThread;
		MiniCSharpDTE dte;
		#endregion

		#region Constructor
		public ConsoleWindowControl()
		{
			InitializeComponent();		
		}

		public ConsoleWindowControl(MiniCSharpDTE dte) : this()
		{			
			this.dte = dte;
			dte.Runner.Started += new RunnerEventHandler(RunnerStarted);
			dte.Runner.Stopped += new RunnerEventHandler(RunnerStopped);
			startPosition = 0;
			// With null streams the box is read-only until a program starts.
			richTextBox1.Select(startPosition, 0);
			SetInputStream(null);
			SetOutputStream(null);	
		}

		#endregion

		#region Methods
		/// <summary>
		/// Invoked when input or output streams are changed in runner
		/// </summary>
		/// <param name="runner">Runner that fired event</param>
		private void RunnerStreamsChanged(Runner runner)
		{
			SetInputStream(runner.OutputStream);
			SetOutputStream(runner.InputStream);
		}
		/// <summary>
		/// Invoked when interpreter of current project is started.
		/// </summary>
		/// <param name="runner">Runner that fired event</param>
		private void RunnerStarted(Runner runner)
		{
			// Streams are crossed: the program's output is what the console reads and shows, and
			// the program's input is where typed lines are written.
			SetInputStream(runner.OutputStream);
			SetOutputStream(runner.InputStream);
			toolStripButton1.Enabled = true;
			this.Text="Running...";
		}
		/// <summary>
		/// Invoked when interpreter of current project is stoped.
		/// </summary>
		/// <param name="runner">Runner that fired event</param>
		private void RunnerStopped(Runner runner)
		{
			toolStripButton1.Enabled = false;
			this.Text="Finished";
			// SetInputStream(null) changes nothing, so the last output stays visible; only the
			// writer is dropped and the box made read-only.
			SetInputStream(null);
			SetOutputStream(null);
		}
		/// <summary>
		/// Sets new output stream
		/// </summary>
		/// <param name="stream">Stream to open for writing</param>
		public void SetOutputStream(ConsoleStream stream)
		{			
			// The writer is rebuilt only for a different stream; AutoFlush sends each typed line
			// at once.
			if (output == null || output.BaseStream != stream)
			{
				if (stream != null)
				{
					output = new StreamWriter(stream);
					output.AutoFlush=true;
				}
				else
				{
					output = null;
				}
				richTextBox1.ReadOnly = (stream == null);
			}
		}
		/// <summary>
		/// Sets new input stream
		/// </summary>
		/// <param name="stream">Stream to open for reading</param>
		public void SetInputStream(ConsoleStream stream)
		{			
			// A new stream clears the box and restarts reading at position zero; a reading thread
			// still running for the old stream is aborted first so two threads never append at
			// once.
			if (input == null || stream != input.BaseStream)
			{
				if (stream != null)
				{					
					if (readingThread != null && readingThread.ThreadState != ThreadState.Stopped)
					{
						readingThread.Abort();
					}
					richTextBox1.Clear();
					startPosition=0;
					input = new StreamReader(stream);
					readingThread = new Thread(new ThreadStart(RunReading));
					readingThread.Name = "Console Window Reading Thread";
					readingThread.Start();
				}
			}
		}
		/// <summary>
		/// Method designed to run as thread to recieve output of the program
		/// </summary>
		private void RunReading()
		{
			// Loops until Read returns 0 at end of stream. Invoke marshals each chunk to the UI
			// thread, which alone may touch the text box.
			TextReader reader=input;
			int count=0;
			do
			{
					count = reader.Read(buffer, 0, 1024);
					string text = new string(buffer, 0, count);
					Invoke(new AppendTextDelegate(ReadingOp), new object[] { text });
			}while(count > 0);
		}

		#endregion

		#region Event handlers
		/// <summary>
		/// Method that appends new text to Console Window output field and updates 
		/// startPosition field
		/// </summary>
		/// <param name="s">text to append</param>
		private void ReadingOp(string s)
		{						
			richTextBox1.AppendText(s);
			// The input start moves to the end of the text after every output chunk.
			startPosition=richTextBox1.Text.Length;				
		}

		private void richTextBox1_KeyDown(object sender, KeyEventArgs e)
		{
			int selection = richTextBox1.SelectionStart;
			if (!richTextBox1.ReadOnly)
			{
				switch (e.KeyCode)
				{
					case Keys.Return:
						// Everything after startPosition is sent as one line; the newline is
						// appended here and the input start moved past it, so the next line begins
						// empty.
						string line = richTextBox1.Text.Substring(startPosition);
						if (output != null)
						{
							output.WriteLine(line);
						}
						richTextBox1.AppendText("\n");
						richTextBox1.SelectionStart = startPosition = richTextBox1.Text.Length;
						e.SuppressKeyPress = true;
						return;
					case Keys.Back:
						// At or before the input start, Backspace would erase program output, so
						// the key press is suppressed.
						if (selection <= startPosition)
						{
							e.SuppressKeyPress = true;
							e.Handled = true;
							return;
						}
						else
							break;
					case Keys.Delete:
						// At exactly the input start Delete is allowed, since it removes typed
						// input only.
						if (selection < this.startPosition)
						{
							e.Handled = true;
						}
						break;
				}
			}
		}
		/// <summary>
		/// Gets rid of bugs when user presses arrow key
		/// and starts typing when outside console area.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void richTextBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			int selection = richTextBox1.SelectionStart;
			// Typing with the caret inside output moves it to the end first, so the character
			// lands in the input area.
			if (selection < startPosition)
			{
				richTextBox1.SelectionStart = richTextBox1.Text.Length;
			}
		}
		/// <summary>
		/// Event handler that is invoked when stop button is clicked
		/// </summary>
		private void StopClick(object sender, EventArgs e)
		{
			toolStripButton1.Enabled = false;
			// Disabled before stopping so it cannot be clicked twice; RunnerStopped keeps it
			// disabled.
			dte.Runner.StopApp();
		}

		protected override void Dispose(bool disposing)
		{
			// The reading thread may be blocked in Read, so it is aborted rather than left to
			// outlive the control.
			if (readingThread != null)
			{
				readingThread.Abort();
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Initialization
		private void InitializeComponent()
		{
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(596, 25);
			this.toolStrip1.TabIndex = 1;
			this.toolStrip1.Text = "toolStrip1";
			this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton1.Enabled = false;
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(33, 22);
			this.toolStripButton1.Text = "Stop";
			this.toolStripButton1.Click += new System.EventHandler(this.StopClick);
			this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.richTextBox1.Location = new System.Drawing.Point(0, 25);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(596, 298);
			this.richTextBox1.TabIndex = 2;
			this.richTextBox1.Text = "";
			this.richTextBox1.WordWrap = false;
			richTextBox1.KeyDown += new KeyEventHandler(richTextBox1_KeyDown);
			richTextBox1.KeyPress += new KeyPressEventHandler(richTextBox1_KeyPress);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "ConsoleWindowControl";
			this.Size = new System.Drawing.Size(596, 323);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
