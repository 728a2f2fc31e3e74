/*
 * Drives the studio end to end through a MainForm whose first control is the DTE, raising its
 * named actions and checking the files on disk, the project XML, the error list and the console
 * text. Each test instance gets its own temporary directory and a WinForms synchronization
 * context, both set up in the constructor and undone in Dispose. Compile and run finish
 * asynchronously, so the tests wait on them with Pump. NewProjectWithFile is the shared starting
 * point: a "demo" project holding one main.mcs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DTEnv;
using MiniCSharpStudio;
using Xunit;

namespace MiniCSharp.Tests
{
    /// <summary>
    /// The Studio's File, Project, Compile and Run jobs, driven through its actions and classes as
    /// MainForm joins them (run under xvfb-run where there is no display).
    /// </summary>
    public class StudioTests : IDisposable
    {
        readonly MainForm form;
        readonly MiniCSharpDTE dte;
        /// <summary>
        /// A fresh GUID per test instance keeps tests from sharing or deleting each other's project
        /// files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "studiotest-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor replaces the context, so Dispose can put the caller's
        /// context back.
        /// </summary>
        readonly SynchronizationContext oldContext = SynchronizationContext.Current;

        public StudioTests()
        {
            // The builder's and runner's workers report back through the WinForms context, which
            // Pump drives as the message loop would.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            form = new MainForm();
            // The cast assumes the DTE is the form's first control; any other layout throws here.
            dte = (MiniCSharpDTE)form.Controls[0];
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The form is disposed before the context is restored, and the directory is then
            // deleted recursively with everything the test wrote.
            form.Dispose();
            SynchronizationContext.SetSynchronizationContext(oldContext);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Polls done every 10 ms while running queued window messages, for at most 60 seconds. The
        /// final assert checks done again, so a timeout fails the test with "timed out" instead of
        /// returning quietly.
        /// </summary>
        static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        ProjectItem NewProjectWithFile(string text)
        {
            Assert.True(dte.Project.Create(dir, "demo"));
            ProjectItem item = dte.Project.Items.AddNew("main.mcs");
            // The text goes straight to disk rather than through a document, so nothing is open
            // afterwards.
            File.WriteAllText(item.FileName, text);
            return item;
        }

        [Fact]
        public void FileJobsWriteAndReopenTheProject()
        {
            ProjectItem item = NewProjectWithFile("");
            item.Open();
            // A document window is active, so the tool window actions are not offered.
            Assert.Same(item.Document, dte.ActiveDocument);
            Assert.False(dte.Actions["FloatTool"].IsAvailable);
            item.Document.Text = "class P { }";
            dte.Actions["SaveAll"].Raise();
            Assert.Equal("class P { }", File.ReadAllText(item.FileName));

            dte.Actions["Close"].Raise();
            Assert.Null(item.Document);
            Assert.Null(dte.ActiveDocument);
            Assert.Equal(0, dte.Documents.Count);
            // A closed document is no longer saved over the file.
            File.WriteAllText(item.FileName, "edited");
            dte.Actions["SaveAll"].Raise();
            Assert.Equal("edited", File.ReadAllText(item.FileName));

            dte.Actions["CloseProject"].Raise();
            Assert.Null(dte.Project.FileName);
            Assert.False(dte.Actions["CompileProject"].IsAvailable);

            Assert.True(dte.Project.Open(Path.Combine(dir, "demo.mcsproj")));
            Assert.Equal("demo", dte.Project.Name);
            // Reopening reads back exactly one item, stored with its full path.
            Assert.Equal(new[] { Path.Combine(dir, "main.mcs") }, dte.Project.Items.Cast<ProjectItem>().Select(i => i.FileName));
            Assert.True(dte.Actions["CompileProject"].IsAvailable);
        }

        [Fact]
        public void ProjectJobsChangeItemsAndArguments()
        {
            ProjectItem main = NewProjectWithFile("");
            string outside = Path.Combine(dir, "outside");
            Directory.CreateDirectory(outside);
            File.WriteAllText(Path.Combine(outside, "lib.mcs"), "class L { }");
            ProjectItem lib = dte.Project.Items.AddExisting(Path.Combine(outside, "lib.mcs"));
            // AddExisting copies the outside file into the project directory, which is why it is
            // read from dir.
            Assert.Equal("class L { }", File.ReadAllText(Path.Combine(dir, "lib.mcs")));
            dte.Project.Items.AddNew("gone.mcs");
            dte.Project.Items.AddNew("kept.mcs");

            main.Name = "prog.mcs";
            // Delete removes gone.mcs from disk, while Remove drops kept.mcs from the project but
            // keeps its file.
            dte.Project.Items.Delete(Path.Combine(dir, "gone.mcs"));
            dte.Project.Items.Remove(Path.Combine(dir, "kept.mcs"));
            Assert.True(File.Exists(Path.Combine(dir, "prog.mcs")));
            Assert.False(File.Exists(Path.Combine(dir, "gone.mcs")));
            Assert.True(File.Exists(Path.Combine(dir, "kept.mcs")));

            dte.Project.Save();
            // Program arguments, then File > Save with the project selected.
            dte.Project.CommandLineArguments = "one \"two three\"";
            dte.SelectedItems.Clear();
            dte.SelectedItems.Add(new SelectedItem(dte.Project));
            dte.Actions["Save"].Raise();

            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(dir, "demo.mcsproj"));
            Assert.Equal("one \"two three\"", xml.DocumentElement.GetAttribute("arguments"));
            // Only the renamed item and the copied item remain, in the order they were added.
            Assert.Equal(new[] { "prog.mcs", "lib.mcs" },
                xml.DocumentElement.ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute("file")));
        }

        [Fact]
        public void CompileFillsTheErrorListAndCanBeCancelled()
        {
            NewProjectWithFile("class P {\n  public static void Main(string[] args) {\n    int q = 5;\n    x = 3;\n  }\n}\n");
            bool? result = null;
            dte.ProjectBuilder.BuildFinished += b => result = b;

            dte.Actions["CompileProject"].Raise();
            // Cancel is raised before any messages are pumped, so the build ends with false and
            // the status bar reads "Build cancelled".
            dte.Actions["CancelCompile"].Raise();
            Pump(() => result != null);
            Assert.False(result);
            Assert.Equal("Build cancelled", dte.StatusBar.Text);

            result = null;
            dte.Actions["CompileProject"].Raise();
            // While a build is in progress, the compile action is not offered.
            Assert.False(dte.Actions["CompileProject"].IsAvailable);
            Pump(() => result != null);
            Assert.False(result);
            ListView errorList = (ListView)((ConcreteWindow)dte.Windows["ErrorList"]).Control;
            string file = Path.Combine(dir, "main.mcs");
            Assert.Equal(new[] { "MCS0034 " + file + " 4 5", "MCS1002 " + file + " 3 9" },
                errorList.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems[1].Text, i.SubItems[3].Text, i.SubItems[4].Text, i.SubItems[5].Text)));
        }

        [Fact]
        public void RunShowsOutputAndTakesInputAndArguments()
        {
            NewProjectWithFile("class P {\n  public static void Main(string[] args) {\n    foreach (string a in args) Console.WriteLine(\"[\" + a + \"]\");\n    Console.WriteLine(\"Got \" + Console.ReadLine());\n  }\n}\n");
            dte.Project.CommandLineArguments = "one \"two three\"";
            bool runAvailable = true;
            dte.Runner.Started += r =>
            {
                // This records whether either action was offered while the program ran. It also
                // feeds one line to the program's input; AutoFlush sends the line at once.
                runAvailable = dte.Actions["RunProject"].IsAvailable || dte.Actions["CompileProject"].IsAvailable;
                // What the Console Window sends when the user types a line.
                StreamWriter input = new StreamWriter(r.InputStream);
                input.AutoFlush = true;
                input.WriteLine("typed");
            };
            bool stopped = false;
            dte.Runner.Stopped += r => stopped = true;

            dte.Actions["RunProject"].Raise();
            RichTextBox console = ((ConcreteWindow)dte.Windows["ConsoleWindow"]).Control.Controls.OfType<RichTextBox>().Single();
            // The test waits until the runner has stopped and the console shows the program's last
            // line.
            Pump(() => stopped && console.Text.Contains("Got"));
            Assert.False(runAvailable);
            // The quoted "two three" reaches the program as one argument, and CRLF is normalised
            // so the check does not depend on the line endings.
            Assert.Equal("[one]\n[two three]\nGot typed\n", console.Text.Replace("\r\n", "\n"));
            // Once the program has stopped, Run is offered again.
            Assert.True(dte.Actions["RunProject"].IsAvailable);
        }
    }
}
