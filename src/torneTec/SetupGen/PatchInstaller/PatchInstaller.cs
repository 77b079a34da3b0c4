using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using torneTec.SetupGen.Bootstrapper.UserInterface.Forms;
using torneTec.SetupGen.Helpers;
using torneTec.SetupGen.Helpers.Arp;
using torneTec.SetupGen.Helpers.GlobalLogging;
using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.PatchInstaller.CommandLine;
using torneTec.SetupGen.PatchInstaller.torneTecPatch;
using torneTec.SetupGen.PatchInstaller.torneTecPatch.Wrapper;
using torneTec.SetupGen.PatchInstaller.UserInterface;
using torneTec.SetupGen.PatchInstaller.UserInterface.Forms;
using torneTec.SetupGen.PatchInstaller.UserInterface.Forms.Properties;

namespace torneTec.SetupGen.PatchInstaller
{
   /// <summary>
   /// Start class of the patch installer: reads the command line, opens the background window, installs
   /// the patch it carries (or removes an installed one with --uninstall) and returns the
   /// ResConstants.MainResultCodes as exit code. Unhandled errors are shown once in the
   /// InternalErrorDialog and set the error flag of the exit code.
   /// </summary>
   public static class PatchInstaller
   {
      /// <summary>
      /// Folder below %TEMP% that receives the setup logs until they are copied to their final place.
      /// </summary>
      private const string TempLogDirectoryName = "torneTecInstallerUpdate";

      private static ResConstants.MainResultCodes m_MainResult;

      /// <summary>
      /// True once the InternalErrorDialog was shown; later errors are only logged.
      /// </summary>
      public static bool MainResultErrorReported { get; set; }

      /// <summary>
      /// The folder the patch archive is extracted to.
      /// </summary>
      public static DirectoryInfo TempExtractionDirectory { get; private set; }

      [STAThread]
      public static int Main(string[] args)
      {
         m_MainResult = ResConstants.MainResultCodes.ResultNoErrorCode;
         Application.EnableVisualStyles();
         Application.ThreadException += Application_ThreadException;
         AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

         Log.SetNewLoggingFile(Path.Combine(Path.Combine(Path.GetTempPath(), TempLogDirectoryName), "torneTecPatchInstaller.log"));
         Log.Logger.Info("PatchInstaller started with the arguments <{0}>.", string.Join(" ", args));

         try
         {
            if (!Options.ParseCommandLine(args, false))
            {
               // The usage was shown; asked for by --help it is no error.
               if (!Options.ClOptions.Help || Options.ClParser.HasErrors)
               {
                  m_MainResult |= ResConstants.MainResultCodes.ResultErrorCode;
               }
            }
            else
            {
               torneTec.SetupGen.Helpers.Msi.SetLogModePatch(Options.ClOptions.Verbose);
               if (!Options.ClOptions.NoGui)
               {
                  BackgroundWindow.ShowBackgroundWindow();
                  BackgroundWindow.SetBackgroundLblText(Resources.Title_TornetecPatch);
                  BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_InitializingPatch);
               }

               m_MainResult |= (Options.ClOptions.Uninstall != null) ? Uninstall() : Install();
               CopyLogFiles();
            }
         }
         catch (Exception ex)
         {
            ReportUnhandledError(ex);
         }
         finally
         {
            if (BackgroundWindow.backgroundForm != null)
            {
               BackgroundWindow.CloseForm();
            }
         }

         Log.Logger.Info("PatchInstaller ends with the exit code {0} ({1}).", (int)m_MainResult, m_MainResult);
         return (int)m_MainResult;
      }

      /// <summary>
      /// Shows the usage text; a fixed-width font keeps the columns of the option table aligned.
      /// </summary>
      public static void ShowHelpDialog(string caption, string text)
      {
         using (Form dialog = new Form())
         {
            TextBox txtHelp = new TextBox();
            txtHelp.Multiline = true;
            txtHelp.ReadOnly = true;
            txtHelp.WordWrap = false;
            txtHelp.ScrollBars = ScrollBars.Both;
            txtHelp.Font = new Font(FontFamily.GenericMonospace, 9f);
            txtHelp.Dock = DockStyle.Fill;
            txtHelp.Text = text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Dock = DockStyle.Bottom;

            dialog.Controls.Add(txtHelp);
            dialog.Controls.Add(btnOk);
            dialog.AcceptButton = btnOk;
            dialog.CancelButton = btnOk;
            dialog.ActiveControl = btnOk;
            dialog.Text = caption;
            dialog.ClientSize = new Size(880, 560);
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.ShowDialog();
         }
      }

      private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
      {
         ReportUnhandledError(e.Exception);
      }

      /// <summary>
      /// The runtime ends the process after this handler; the exit code then still carries the error flag.
      /// </summary>
      private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
      {
         ReportUnhandledError(e.ExceptionObject);
         if (e.IsTerminating)
         {
            Environment.Exit((int)m_MainResult);
         }
      }

      /// <summary>
      /// Sets the error flag and shows the error (only logs it with --nogui). Objects that are no
      /// Exception get the general texts.
      /// </summary>
      private static void ReportUnhandledError(object error)
      {
         m_MainResult |= ResConstants.MainResultCodes.ResultErrorCode;

         Exception ex = error as Exception;
         string shortMsg = (ex != null) ? ResConstants.UnhandledExceptionShortMsg : ResConstants.UnhandledErrorShortMsg;
         string longMsg = (ex != null) ? ex.ToString() : ResConstants.UnhandledErrorLongMsg;

         if ((Options.ClOptions != null) && Options.ClOptions.NoGui)
         {
            Log.Logger.Fatal("{0}", shortMsg);
            Log.Logger.Fatal("{0}", longMsg);
         }
         else
         {
            InternalErrorDialog.ShowInternalErrorDialog(shortMsg, longMsg);
         }
      }

      /// <summary>
      /// Copies the setup logs from %TEMP%\torneTecInstallerUpdate to
      /// &lt;CommonApplicationData&gt;\torneTec\&lt;internal name&gt;\torneTecInstaller (the folders the usage text names).
      /// </summary>
      private static void CopyLogFiles()
      {
         try
         {
            DirectoryInfo source = new DirectoryInfo(Path.Combine(Path.GetTempPath(), TempLogDirectoryName));
            string destination = Path.Combine(Path.Combine(Path.Combine(
               Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec"),
               torneTecPatch.PatchInstallerInformation.CleanPatchInstallerInternalName), Constants.GlobalsTORNETECInstallerLogdirExt);
            Log.Logger.Info("Copy the log files from \"{0}\" to \"{1}\".", source.FullName, destination);
            Directory.CreateDirectory(destination);
            foreach (FileInfo file in source.GetFiles())
            {
               file.CopyTo(Path.Combine(destination, file.Name), true);
            }
         }
         catch (Exception ex)
         {
            Log.Logger.Warn("Copying the log files failed. Exception: \"{0}\"", ex.Message);
         }
      }
   }
}
