/*
 * Parses the installer's command line once into a single static Options instance using the Plossum
 * CommandLineParser, whose attributes on this class define the accepted options: Windows, long
 * Unix, file and grouped styles, case sensitive, with values allowed without an explicit
 * assignment sign. ParseCommandLine wraps arguments containing spaces or tabs in quotes, runs the
 * parser, traces every parsed value, then checks option combinations in code. On a parser error, a
 * help request or an invalid combination it shows the usage text in a dialog through
 * WriteUsageInfoToDialog and returns false. On true, callers read the results from ClOptions, and
 * a second call throws.
 */
using System;
using System.IO;

using Plossum.CommandLine;

using torneTec.SetupGen.Helpers.Logging;


namespace torneTec.SetupGen.PatchInstaller.CommandLine
{
   [CommandLineManager(ApplicationName = "torneTec Setup",
                       Copyright       = "Copyright (C) 2013, torneTec GmbH. All rights reserved.",
                       Description     = "",
                       Version         = "1.1",
                       EnabledOptionStyles = OptionStyles.Windows 
                                           | OptionStyles.LongUnix 
                                           | OptionStyles.File
                                           | OptionStyles.Group,
                       IsCaseSensitive     = true,
                       RequireExplicitAssignment = false
                      )]
   [CommandLineOptionGroup("commands",
                           Name = "Commands")]
   [CommandLineOptionGroup("options",
                           Name = "Options")]
   public class Options
   {
      #region static

      /// <summary>
      /// Set at the start of the first ParseCommandLine call and never reset in this class, which
      /// is what limits parsing to one call.
      /// </summary>
      private static bool m_IsInitialized = false;

      /// <summary>
      /// The instance the parser fills in; null until ParseCommandLine has run.
      /// </summary>
      private static Options m_ClOptions;

      public static Options ClOptions
      {
         get { return Options.m_ClOptions; }
         private set { Options.m_ClOptions = value; }
      }

      /// <summary>
      /// Built over ClOptions in ParseCommandLine; WriteUsageInfoToDialog reads its UsageInfo, so
      /// usage can only be shown after that point.
      /// </summary>
      private static CommandLineParser m_ClParser;

      public static CommandLineParser ClParser
      {
         get { return Options.m_ClParser; }
         private set { Options.m_ClParser = value; }
      }

      public static bool IsInitialized
      {
         get { return Options.m_IsInitialized; }
         private set { Options.m_IsInitialized = value; }
      }

      /// <summary>
      /// Parses the CommandLine for given Args.
      /// Sets the Verbose flags if the corresponting levels are set.
      /// Returns true if the parse was successful.
      /// </summary>
      /// <returns>True if the Parse was successful.</returns>
      public static bool ParseCommandLine(string[] args, bool containsExecutable)
      {
         // The flag is set before anything is parsed, so a call whose Parse throws still counts as
         // the one allowed call and any retry throws InvalidOperationException.
         if (IsInitialized == true)
         {
            throw new InvalidOperationException("The ParseCommandLine method can't be called twice.");
         }
         else
         {
            IsInitialized = true;
         }

         ClOptions = new Options();
         // The parser must be created over the fresh instance, because the parsed values are
         // written into that object.
         ClParser = new CommandLineParser(ClOptions);

         //Adding "" to the commandline parameters that contains spaces or tabs
         string quote = "\"";

         // Edits the caller's array in place, and args must not be null because its Length is
         // read. For example, C:\Program Files\App becomes "C:\Program Files\App". An element that
         // already starts with a quote, or has no space or tab, is left unchanged.
         for (int i = 0; i < args.Length; i++)
         {
            if (args[i].Contains(" ") || args[i].Contains("\t"))
            {
               if (!args[i].StartsWith("\""))
               {
                  try
                  {
                     // The first Insert adds the opening quote, and the second appends the closing
                     // quote at the new length. If either Insert throws, the catch leaves the
                     // element as it was.
                     String dummy = args[i].Insert(0, quote);
                     args[i] = dummy.Insert(dummy.Length, quote);
                  }
                  catch (Exception)
                  {
                  }
               }
            }
         }

         // The Parse method can throw exceptions; they are passed on to the caller.
         try
         {
            ClParser.Parse(args, containsExecutable);
         }
         catch (Exception)
         {
            throw;
         }

         // Print the parameter File on one place
         Log.Logger.Trace("ParseCommandLine:");
         // The values are traced before any validation, so the log shows them even for command
         // lines that are rejected below.
         Log.Logger.Trace("--install              <{0}>", ClOptions.Install);
         Log.Logger.Trace("--uninstall            <{0}>", ClOptions.Uninstall);
         Log.Logger.Trace("--version              <{0}>", ClOptions.Version);
         Log.Logger.Trace("--nogui                <{0}>", ClOptions.NoGui);
         Log.Logger.Trace("--noreboot             <{0}>", ClOptions.NoReboot);
         Log.Logger.Trace("--ignorependingreboot  <{0}>", ClOptions.IgnorePendingReboot);
         Log.Logger.Trace("--verbose              <{0}>", ClOptions.Verbose);
         Log.Logger.Trace("--help                 <{0}>", ClOptions.Help);

         // Parser errors are checked first. The header goes to the console, the error details to
         // the log, and the usage text to the dialog.
         if (ClParser.HasErrors)
         {
            //Console can't be used if gui is displayed
            Console.WriteLine();
            Console.WriteLine("CommandLine error:");

            Log.Logger.Error("Error parsing command line parameters.");
            Log.Logger.Error(ClParser.Errors.ToString());

            WriteUsageInfoToDialog();

            return false;
         }

         // Help also returns false, so a false result alone does not tell the caller whether help
         // was shown or an error occurred.
         if (ClOptions.Help)
         {
            WriteUsageInfoToDialog();
            return false;
         }

         // The check passes only when uninstall and version are both empty or both given. With
         // only --uninstall X, the first clause is false and the second is true, so it is an
         // error. With only --version 1.0, the first clause is true, so it is also an error. Null
         // and empty strings both count as absent here.
         if (((ClOptions.Uninstall == null) || (ClOptions.Uninstall.Length == 0)) && ((ClOptions.Version != null) && (ClOptions.Version.Length != 0)) ||

              ((ClOptions.Uninstall != null) && (ClOptions.Uninstall.Length != 0)) && ((ClOptions.Version == null) || (ClOptions.Version.Length == 0)))
         {
            //Console can't be used if gui is displayed
            Console.WriteLine();
            Console.WriteLine("CommandLine error:");
            Log.Logger.Error("CommandLine error: The --version option must always be used together with the --uninstall option");
            WriteUsageInfoToDialog();

            return false;
         }

         // Only null counts as absent in this check, so an install or uninstall value that is an
         // empty string satisfies it. --noreboot on its own fails here.
         if (ClOptions.NoReboot && ClOptions.Install == null && ClOptions.Uninstall == null)
         {
            //Console can't be used if gui is displayed
            Console.WriteLine();
            Console.WriteLine("CommandLine error:");
            Log.Logger.Error("CommandLine error: The --noreboot option is not allowed without the --install or --uninstall option");
            WriteUsageInfoToDialog();

            return false;
         }

         // Same rule as for noreboot, applied to --nogui.
         if (ClOptions.NoGui && ClOptions.Install == null && ClOptions.Uninstall == null)
         {
            //Console can't be used if gui is displayed
            Console.WriteLine();
            Console.WriteLine("CommandLine error:");
            Log.Logger.Error("CommandLine error: The --nogui option is not allowed without the --install or --uninstall option");
            WriteUsageInfoToDialog();

            return false;
         }




         // Reached only when the parse had no errors, help was not requested and every combination
         // check passed.
         return true;
      }

      /// <summary>
      /// Shows product and installer versions, the two log folder locations, a usage line and the
      /// option table in a help dialog rather than on the console; it needs ClParser to be set.
      /// </summary>
      private static void WriteUsageInfoToDialog()
      {
         // The common application data folder is passed through Filesystem.EndWithPathSeperator
         // before the folder names are appended to it by plain concatenation.
         string taskSetupLogFolderPath = torneTec.SetupGen.Helpers.Filesystem.EndWithPathSeperator(
            Environment.GetFolderPath(
            Environment.SpecialFolder.CommonApplicationData));
         // For the default application domain this is the executable's file name, which then
         // appears in the usage line.
         string applicationName = AppDomain.CurrentDomain.FriendlyName;
         string patchInstallerVersion = torneTecPatch.PatchInstallerInformation.PatchInstallerFileVersion;
         string copyRightString       = torneTecPatch.PatchInstallerInformation.PatchInstallerCopyRightString;
         string taskSetupDir          = torneTecPatch.PatchInstallerInformation.CleanPatchInstallerInternalName;

         // Yields a quoted path such as "C:\ProgramData\torneTec\<dir>\torneTecInstaller", where
         // <dir> is CleanPatchInstallerInternalName.
         string fullTaskSetupPath = @"""" + taskSetupLogFolderPath + "torneTec\\" + taskSetupDir + "\\torneTecInstaller" + @"""";

         //Console can't be used if gui is displayed
         //Show the info in the dialog
         System.Text.StringBuilder sbAppInfo = new System.Text.StringBuilder();

         sbAppInfo.Append(UserInterface.Forms.Properties.Resources.Title_TornetecPatch);
         sbAppInfo.Append(" Product Version: " + System.Windows.Forms.Application.ProductVersion); 
         sbAppInfo.AppendLine();
         sbAppInfo.Append("Update Installer Version: " + patchInstallerVersion);
         sbAppInfo.AppendLine();
         sbAppInfo.Append(copyRightString);

         System.Text.StringBuilder sb = new System.Text.StringBuilder();

         sb.AppendLine(sbAppInfo.ToString());
         sb.AppendLine();
         sb.AppendLine("At the end of the installation the setup logs are stored in the folder:");
         sb.AppendLine(fullTaskSetupPath);
         sb.AppendLine();
         sb.AppendLine("Until then the setup logs are written in:");
         sb.AppendLine("\"%TEMP%\\torneTecInstallerUpdate\"");
         sb.AppendLine();
         sb.AppendLine(String.Format("Usage: {0} <Command> <Option>", applicationName));
         sb.AppendLine();
         // Column spacing is set to zero before the table of options, built from the attribute
         // descriptions, is formatted.
         ClParser.UsageInfo.ColumnSpacing = 0;
         sb.AppendLine(ClParser.UsageInfo.GetOptionsAsString(45, 60));
         // The help dialog uses the same title resource as the first line of the text.
         torneTec.SetupGen.PatchInstaller.PatchInstaller.ShowHelpDialog(UserInterface.Forms.Properties.Resources.Title_TornetecPatch, sb.ToString());
      }

      #endregion static


      #region instance

      /// <summary>
      /// Holds the installation directory or product code; stays null when the option is absent.
      /// The parser rejects it together with uninstall.
      /// </summary>
      [CommandLineOption(Name = "install",
                         Description = "<Dir|MAINPRODUCTCODE>\r\n" +
                                       "Installs this update. Requires one Parameter: The installation directory or the MAINPRODUCTCODE of the torneTec installation to update.",
                         Prohibits = "uninstall",
                         GroupId = "commands"
                        )]
      public String Install
      {
         get { return m_Install; }
         set { m_Install = value; }
      }
      private String m_Install;

      /// <summary>
      /// The pairing with --version is enforced in ParseCommandLine, not by this attribute.
      /// </summary>
      [CommandLineOption(Name = "uninstall",

                         Description = "Use the corresponding \"MergedPatchInstaller.exe\" installed on your local drive for uninstall. <Dir|MAINPRODUCTCODE> --version <VERSION>\r\n" +
                                       "Uninstalls this update. Requires one of this Parameter:\r\n" +
                                       "1) The installation directory. Make sure that the directory string is surrounded by quotes!\r\n" + 
                                       "2) The MAINPRODUCTCODE of the torneTec installation from which the update should be removed. Requires the \"--version\" option.",
                         Prohibits = "install",
                         GroupId = "commands"
                        )]
      public String Uninstall
      {
         get { return m_Uninstall; }
         set { m_Uninstall = value; }
      }
      private String m_Uninstall;

      /// <summary>
      /// Reachable as h, ? or help. When it is set, ParseCommandLine shows the usage text and
      /// returns false.
      /// </summary>
      [CommandLineOption(Name = "h",
                         Aliases = "?,help",
                         Description = "Shows this help text.",                    
                         Prohibits = "",
                         GroupId = "commands"
                        )]
      public bool Help
      {
         get { return m_Help; }
         set { m_Help = value; }
      }
      private bool m_Help;


      /// <summary>
      /// The attribute sits on a method rather than on the property, so the parser sets Verbose by
      /// calling this method with the flag value.
      /// </summary>
      [CommandLineOption(Name = "verbose",
                         Description = "Ceates a verbose msi-log.",
                         Prohibits = "",
                         GroupId = "options",
                         MaxOccurs = 0
                        )]
      public void SetVerbosemsilog(bool value)
      {
         this.Verbose = value;
      }
      public bool Verbose
      {
         get { return m_Verbose; }
         set { m_Verbose = value; }
      }
      private bool m_Verbose;

      /// <summary>
      /// The parser rejects this option together with install. Its required pairing with uninstall
      /// is checked in ParseCommandLine.
      /// </summary>
      [CommandLineOption(Name = "version",
                         Description = "The version of the update to remove. Must be used together with the \"--uninstall\" option.",
                         Prohibits = "install",
                         GroupId = "options"
      )]
      public String Version
      {
         get { return m_Version; }
         set { m_Version = value; }
      }
      private String m_Version;

      /// <summary>
      /// ParseCommandLine rejects this flag unless Install or Uninstall is non-null.
      /// </summary>
      [CommandLineOption(Name = "noreboot",
                         Description = "Does not request a reboot and does not reboot. The \"--nogui\" option must also be specified.",
                         Prohibits = "",
                         GroupId = "options"
      )]
      public bool NoReboot
      {
         get { return m_NoReboot; }
         set { m_NoReboot = value; }
      }
      private bool m_NoReboot;

      /// <summary>
      /// ParseCommandLine rejects this flag unless Install or Uninstall is non-null.
      /// </summary>
      [CommandLineOption(Name = "nogui",
                         Description = "Does not display any user interface. If a reboot is necessary and the \"--noreboot\" option is not supplied, the reboot will be initiated without confirmation. Check Logfile if a reboot is required.",
                         Prohibits = "",
                         GroupId = "options"
                        )]
      public bool NoGui
      {
         get { return m_NoGui; }
         set { m_NoGui = value; }
      }
      private bool m_NoGui;

      /// <summary>
      /// Same pattern as verbose: the parser calls this method, which stores the value in
      /// IgnorePendingReboot.
      /// </summary>
      [CommandLineOption(Name = "ignorependingreboot",
                         Description = "Using --ignorependingreboot disables the torneTec Setup check for pending reboot.",
                         Prohibits = "",
                         MaxOccurs = 0,
                         GroupId = "options"
                        )]
      public void SetIgnorePendingReboot(bool value)
      {
         this.IgnorePendingReboot = value;
      }

      public bool IgnorePendingReboot
      {
         get { return m_IgnorePendingReboot; }
         set { m_IgnorePendingReboot = value; }
      }
      private bool m_IgnorePendingReboot;

      #endregion instance
   }
}
