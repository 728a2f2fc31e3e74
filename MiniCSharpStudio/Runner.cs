using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using MiniCSharpInterpreter;
using System.IO;
using System.Threading;

namespace MiniCSharpStudio
{
  /// <summary>
  /// A Runner which runs MiniCSharp code against an input buffer
  /// </summary>
  internal class Runner
  {

    MiniCSharpDTE dte;
    MiniCSharpCompiler interpreter;

    /// <summary>
    /// Set up a Runner bound to an environment and an interpreter
    /// </summary>
    /// <param name="dte">The environment that holds the project</param>
    /// <param name="interpreter">The interpreter that runs the program</param>
    public Runner(MiniCSharpDTE dte,MiniCSharpCompiler interpreter)
    {
      this.dte = dte;
      this.interpreter = interpreter;

     
      // set up the annoying background worker
      worker = new BackgroundWorker();
      worker.DoWork += new DoWorkEventHandler(WorkerDoWork);
      worker.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(WorkerRunWorkerCompleted);
      worker.WorkerReportsProgress = false;
      worker.WorkerSupportsCancellation = true;

    

    }

    /// <summary>
    /// Null before StartApp and again after the run completes; listen to StreamsChanged to pick up
    /// each new value.
    /// </summary>
    public ConsoleStream InputStream
    {
      get { return input; }
    }

    public ConsoleStream OutputStream
    {
      get { return output; }
    }

    public bool CanRun
    {
      get { return interpreter.CanInterpret; }

    }

    /// <summary>
    /// Start the application in a worker thread
    /// </summary>
    public void StartApp()
    {

      // make the input and output streams
      input = new ConsoleStream("input");
      output = new ConsoleStream("output");

      //fire change event
      OnStreamsChanged();

      // take over standard input, output, and error
      interpreter.StandardInput = new StreamReader(input);
      // Output and error share one writer. AutoFlush pushes every write to the console stream at
      // once, and NewLine makes WriteLine end lines with a bare line feed.
      StreamWriter sw = new StreamWriter(output);
      sw.AutoFlush = true;
      sw.NewLine = "\n";
      interpreter.StandardOutput = sw;
      interpreter.StandardError = sw;
      
      // get arguments from project
      worker.RunWorkerAsync(GetArgumentsFromString(dte.Project.CommandLineArguments));
      // Started fires after RunWorkerAsync returns, so the program may already be running on the
      // worker thread.
      OnStarted();

    }

    /// <summary>
    /// Splits the project's argument string on whitespace. Double quotes group text, spaces
    /// included, and are dropped; an unclosed quote runs to the end. Example: a "b c"d gives two
    /// arguments, a and b cd.
    /// </summary>
    private string[] GetArgumentsFromString(string s)
    {
      if (s == null)
        return new string[0];

      List<string> list = new List<string>();

      StringBuilder arg = new StringBuilder();
      // isEmpty records whether an argument has started, so runs of whitespace add no empty
      // entries.
      bool isEmpty = true;

      for (int i = 0; i < s.Length; ++i)
      {
        if (Char.IsWhiteSpace(s[i]))
        {
          if (isEmpty == false)
          {
            isEmpty = true;
            list.Add(arg.ToString());
            arg.Length = 0;
          }
          continue;

        }
        else if (s[i] == '"')
        {
          i++;
          isEmpty = false;
          // append characters until the next '"'
          for (; i < s.Length; ++i)
          {
            if(s[i] == '"')
              break;
            else
              arg.Append(s[i]);
          }
          
          
        }
        else
        {
          isEmpty = false;
          arg.Append(s[i]);
        }
      }

      //left over characters in arg buffer, so add them
      if (arg.Length != 0)
      {
        list.Add(arg.ToString());
      }

      //done
      return list.ToArray();

    }
    /// <summary>
    /// Stop the running application (note: assumes that the app is currently running)
    /// </summary>
    public void StopApp()
    {
      // Relies on workerThread, which is only set once WorkerDoWork has begun.
      workerThread.Abort();
    }

    /// <summary>
    /// Clear the environment of the interpreter
    /// </summary>
    public void Clear()
    {
      interpreter.Clear();
    }

    /// <summary>
    /// The worker thread is done running, close out the streams
    /// </summary>
    void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      //terminate the streams
      output.EndStream();
      // The streams are ended before the fields are cleared; StreamsChanged then tells listeners
      // both properties now return null.
      input.EndStream();
      output = null;
      input = null;
      OnStreamsChanged();

      //done
      OnStopped();
    }

    /// <summary>
    /// Actually run the program in an separate thread
    /// </summary>
    void WorkerDoWork(object sender, DoWorkEventArgs e)
    {
      // A pooled thread keeps the name from an earlier run, and a name can be set only once.
      if (Thread.CurrentThread.Name == null)
        Thread.CurrentThread.Name = "Running App Thread";
      workerThread = Thread.CurrentThread;

      // The argument array is the one handed to RunWorkerAsync in StartApp.
      interpreter.Interpret((string[]) e.Argument);
    }


    /// <summary>
    /// Fires the Started event
    /// </summary>
    private void OnStarted()
    {
      if (Started != null)
        Started(this);
    }

    /// <summary>
    /// Fires the Stopped event
    /// </summary>
    private void OnStopped()
    {
      if (Stopped != null)
        Stopped(this);
    }

    /// <summary>
    /// Fires the streams changed event
    /// </summary>
    private void OnStreamsChanged()
    {
      if (StreamsChanged != null)
        StreamsChanged(this);
    }

    /// <summary>
    /// Called when app started running
    /// </summary>
    public event RunnerEventHandler Started;

    /// <summary>
    /// Called when app stopped running
    /// </summary>
    public event RunnerEventHandler Stopped;

    /// <summary>
    /// Called when the input or output streams are set
    /// </summary>
    public event RunnerEventHandler StreamsChanged;


    private BackgroundWorker worker;
    private ConsoleStream input;
    private ConsoleStream output;
    private Thread workerThread;

  }
}
