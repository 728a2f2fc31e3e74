/*
 * Runs the interpreter's compile on a BackgroundWorker and reports progress, errors and the result
 * to the environment. StartBuild compiles only when the project has a file name, no build is
 * running and some item was written since the last build; otherwise it reports the earlier result
 * at once. The interpreter's progress and error events fire during Compile on the worker thread
 * and are passed through ReportProgress, so the status bar and error list are updated in
 * ProgressChanged on the thread that started the worker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using MiniCSharpInterpreter;
using System.IO;

namespace MiniCSharpStudio
{
    class ProjectBuilder
    {
        private event BoolEventHandler buildFinished;
        private event SimpleEventHandler buildStarted;

        private MiniCSharpDTE dte;
        private MiniCSharpCompiler interpreter;
        private BackgroundWorker worker;

        List<CodeFile> files  = new List<CodeFile>();
        /// <summary>
        /// Time the last build started; resetting it to DateTime.MinValue makes the next StartBuild
        /// rebuild, since any file's write time is later.
        /// </summary>
        DateTime lastBuildTime = DateTime.MinValue;

        public event BoolEventHandler BuildFinished
        {
            add { buildFinished += value; }
            remove { buildFinished -= value; }
        }

        public event SimpleEventHandler BuildStarted
        {
            add { buildStarted += value; }
            remove { buildStarted -= value; }
        }

        public ProjectBuilder(MiniCSharpDTE dte, MiniCSharpCompiler interpreter)
        {
            this.dte = dte;
            this.interpreter = interpreter;
            this.interpreter.ProgressChanged += new CompileProgressChangedEventHandler(InterpreterProgressChanged);
            this.interpreter.ErrorList.ErrorAdded += new CompilerErrorEventHandler(ErrorListErrorAdded);

            worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted);
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
        }

        public void StartBuild()
        {
            if (dte.Project.FileName != null && !worker.IsBusy)
            {
                // The time is taken before the check, so a file saved while this build runs is
                // newer than lastBuildTime and triggers the next build.
                DateTime buildTime = DateTime.Now;

                files.Clear();

                bool newFiles = AnyFileNewerThen(lastBuildTime);
                lastBuildTime = buildTime;

                if (newFiles)
                {
                    foreach (ProjectItem item in dte.Project.Items)
                    {
                        // Every item is opened, not only the changed ones; the readers stay open
                        // through the build and RunWorkerCompleted closes them.
                        files.Add(new CodeFile(item.FileName, new StreamReader(new FileStream(item.FileName,
                            FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default)));
                    }

                    dte.ErrorList.Clear();

                    dte.StatusBar.Text = "Build started";
                    OnBuildStarted();
                    worker.RunWorkerAsync(files);
                }
                else
                {
                    // Nothing changed, so no compile runs and BuildStarted is not raised;
                    // BuildFinished receives interpreter.CanInterpret as left by the earlier
                    // build.
                    OnBuildFinished(interpreter.CanInterpret);
                }
            }
        }

        private bool AnyFileNewerThen(DateTime lastBuildTime)
        {
            foreach (ProjectItem item in dte.Project.Items)
            {
                if (File.GetLastWriteTime(item.FileName) > lastBuildTime)
                {
                    return true;
                }
            }
            return false;
        }

        public void CancelBuild()
        {
            if (worker.IsBusy)
            {
                worker.CancelAsync();
            }
        }

        public void ClearBuild()
        {
            lastBuildTime = DateTime.MinValue;
            interpreter.Clear();
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = interpreter.Compile((List<CodeFile>)e.Argument);
            // Cancellation is checked only after Compile returns, so CancelBuild does not stop a
            // compile midway; it only marks the result as cancelled.
            e.Cancel = worker.CancellationPending;
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A percentage of -1 is the marker ErrorListErrorAdded uses for an error report, so a
            // negative value carries a CompilerError instead of progress.
            if (e.ProgressPercentage < 0)
            {
                if (e.UserState is CompilerError)
                {
                    dte.ErrorList.Add((CompilerError)e.UserState);
                }
            }
            else
            {
                dte.StatusBar.Progress(true, "Building...", e.ProgressPercentage, 100);
            }
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            foreach (CodeFile ofile in files)
            {
                ofile.Text.Close();
            }

            dte.StatusBar.Progress(false, "Building...", 0, 0);

            // A cancelled build also clears the interpreter and resets lastBuildTime through
            // ClearBuild, so the next StartBuild compiles everything.
            if (e.Cancelled)
            {
                dte.StatusBar.Text = "Build cancelled";
                ClearBuild();
            }
            else
            {
                dte.StatusBar.Text = "Build completed";
            }

            // e.Result is read only when DoWork neither was cancelled nor threw.
            OnBuildFinished(!e.Cancelled && e.Error == null && (bool)e.Result);

            // After a failure lastBuildTime is reset so the next build is not skipped, and the
            // worker's exception is rethrown on this thread.
            if (e.Error != null)
            {
                lastBuildTime = DateTime.MinValue;
                throw e.Error;
            }
        }

        private void OnBuildFinished(bool success)
        {
            if (buildFinished != null)
            {
                buildFinished(success);
            }
        }

        private void OnBuildStarted()
        {
            if (buildStarted != null)
            {
                buildStarted();
            }
        }

        private void ErrorListErrorAdded(CompilerError error)
        {
            worker.ReportProgress(-1, error);
        }

        private void InterpreterProgressChanged(string message, byte percentage)
        {
            worker.ReportProgress(percentage, message);
        }
    }
}
