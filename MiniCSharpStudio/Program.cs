/*
 * Starts the WinForms application. It records the executing assembly's directory, enables visual
 * styles, and creates and runs the main form, routing unhandled UI-thread exceptions to the main
 * form's message dialog.
 */
using System;
using System.Windows.Forms; 
using System.Reflection;
using System.IO;
using System.Threading;

namespace MiniCSharpStudio
{
  static class Program
  {
    public static string programDirectory;
    public static string ProgramDirectory
    {
      get { return programDirectory; }
    }

    static MainForm mainForm;

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      programDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      mainForm = new MainForm();
      // The handler is attached after the form exists, and it shows a dialog only while mainForm
      // is set.
      Application.ThreadException += ApplicationThreadException;
      Application.Run(mainForm);
    }

    static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
    {
      if (mainForm != null)
        mainForm.ShowOnExceptionMessageDialog(e.Exception);
    }
  }
}
