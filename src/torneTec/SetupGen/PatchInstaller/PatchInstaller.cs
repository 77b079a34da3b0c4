/*
 * Runs a patch installation or removal as a command-line Windows program and turns the outcome
 * into a process exit code built from combined result flags. Main sets up logging in a temp
 * folder, parses the options, then calls Install or Uninstall. Install unpacks the patch data
 * carried in this program's own file, collects matching installed instances into the shared
 * TargetInstallationsSets, lets the user pick some, then applies the .msp files inside one MSI
 * transaction and records the result in the registry. Uninstall reverses the MSI part for a single
 * registered patch. User prompts go through ShowMessage, so that with --nogui every question gets
 * a fixed default answer.
 */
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

      /// <summary>
      /// Result flags combined with |= across the run, so an error flag set anywhere (for example
      /// by ReportUnhandledError) stays in the final exit code next to a reboot flag.
      /// </summary>
      private static ResConstants.MainResultCodes m_MainResult;

      /// <summary>
      /// True once the InternalErrorDialog was shown; later errors are only logged.
      /// </summary>
      public static bool MainResultErrorReported { get; set; }

      /// <summary>
      /// The folder the patch archive is extracted to.
      /// </summary>
      public static DirectoryInfo TempExtractionDirectory { get; private set; }

      /// <summary>
      /// WinForms dialogs and message boxes need a single-threaded apartment on the main thread.
      /// The int returned becomes the exit code.
      /// </summary>
      [STAThread]
      public static int Main(string[] args)
      {
         // Reset first, so the flags that are later OR-ed in start from the no-error value.
         m_MainResult = ResConstants.MainResultCodes.ResultNoErrorCode;
         Application.EnableVisualStyles();
         // Both handlers are hooked before any other work, so errors during logging setup or
         // option parsing already set the error flag and are shown.
         Application.ThreadException += Application_ThreadException;
         AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

         // The log is written below %TEMP% during the run. CopyLogFiles later moves a copy to the
         // shared application data folder.
         Log.SetNewLoggingFile(Path.Combine(Path.Combine(Path.GetTempPath(), TempLogDirectoryName), Path.GetFileName(torneTec.SetupGen.Helpers.Logging.Constants.LogToFileConfigFileName)));
         Log.Logger.Info("PatchInstaller started with the arguments <{0}>.", string.Join(" ", args));

         // Stays false when parsing fails, so a plain usage or help run does not copy logs.
         bool started = false;
         try
         {
            // A false result means the usage was shown instead of running. Only a clean --help
            // request keeps the exit code at no error.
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
               // Set before any work starts, so the finally block copies the logs even when
               // Install or Uninstall throws.
               started = true;
               Msi.SetLogModePatch(Options.ClOptions.Verbose);
               // With --nogui no background window is created, and backgroundForm stays null for
               // the check in finally.
               if (!Options.ClOptions.NoGui)
               {
                  BackgroundWindow.ShowBackgroundWindow();
                  BackgroundWindow.SetBackgroundLblText(Resources.Title_TornetecPatch);
                  BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_InitializingPatch);
               }

               // A non-null --uninstall value selects removal. Otherwise the carried patch is
               // installed, and the returned flags are merged into the running result.
               m_MainResult |= (Options.ClOptions.Uninstall != null) ? Uninstall() : Install();
            }
         }
         catch (Exception ex)
         {
            ReportUnhandledError(ex);
         }
         finally
         {
            // The window is closed on every exit path, including exceptions, so it does not
            // outlive the process's message boxes.
            if (BackgroundWindow.backgroundForm != null)
            {
               BackgroundWindow.CloseForm();
            }
            if (started)
            {
               CopyLogFiles();
            }
         }

         // The cast gives the numeric exit code, while the enum form in the log shows the combined
         // flag names.
         Log.Logger.Info("PatchInstaller ends with the exit code {0} ({1}).", (int)m_MainResult, m_MainResult);
         return (int)m_MainResult;
      }

      /// <summary>
      /// Installs the patch carried by this program: unpacks it, finds the installations it fits, lets
      /// the user choose (unless --nogui) and applies the .msp files in one MSI transaction.
      /// </summary>
      private static ResConstants.MainResultCodes Install()
      {
         // MSI version, pending reboot and concurrent MSI activity are all checked before anything
         // is extracted.
         if (!CheckPreconditions())
         {
            return ResConstants.MainResultCodes.ResultErrorCode;
         }

         try
         {
            BackgroundWindow.SetProgressBarActivity(Resources.String1BackgroundWindow_Activity_ExtraxtPatchData);
            // A fixed folder name under %TEMP%. It is emptied first, so files from an earlier run
            // cannot mix with this patch's data.
            TempExtractionDirectory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Constants.PatchInfoExtractTempDirectoryName));
            try
            {
               if (TempExtractionDirectory.Exists)
               {
                  Filesystem.DeleteDirectoryRecursive(TempExtractionDirectory);
               }
               TempExtractionDirectory.Create();
               // DirectoryInfo caches its state. Refresh makes Exists and the other properties
               // reflect the folder just created.
               TempExtractionDirectory.Refresh();
            }
            catch (Exception ex)
            {
               Log.Logger.Fatal("Can't create the temporary folder \"{0}\". Exception: \"{1}\".", TempExtractionDirectory.FullName, ex.Message);
               ShowMessage(Resources.TempDirectoryCreateError_Text, Resources.PatchDataExtractionError_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
               return ResConstants.MainResultCodes.ResultErrorCode;
            }

            PatchDescription pd = null;
            try
            {
               // The archive is read from this program's own executable file and unpacked into the
               // temp folder. The patch description XML is then read from there.
               PatchArchive.ExtractAndUnpackPatchArchive(new FileInfo(Application.ExecutablePath), TempExtractionDirectory);
               pd = PatchDescription.FromXmlFile(new FileInfo(Path.Combine(TempExtractionDirectory.FullName, Constants.PatchInfoXmlFileName)), TempExtractionDirectory);
            }
            catch (Exception ex)
            {
               Log.Logger.Fatal("Can't extract the patch data. Exception: \"{0}\".", ex.Message);
            }
            // A null description covers both a thrown exception (only logged above) and a reader
            // that returned nothing. Both end in the same message and error code.
            if (pd == null)
            {
               ShowMessage(Resources.PatchDataExtractionError_Text, Resources.PatchDataExtractionError_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
               return ResConstants.MainResultCodes.ResultErrorCode;
            }

            BackgroundWindow.SetBackgroundLblText(Resources.Title_TornetecPatch + " " + pd.Arp.DisplayPostfix);
            // Fills the shared TargetInstallationsSets. The returned lock texts are used only to
            // explain why nothing could be patched.
            string lockMessages = FindTargetInstallations(pd);
            if (TargetInstallationsSets.InstSetsList.Count == 0)
            {
               ShowMessage(Resources.NoPatchableProductInstalledError_Text + lockMessages, Resources.NoPatchableProductInstalledError_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
               return ResConstants.MainResultCodes.ResultErrorCode;
            }

            // Running programs are checked first. With --nogui the wizard is skipped entirely, so
            // the selection already held in TargetInstallationsSets is used as it is.
            if (!CheckRunningPrograms() || (!Options.ClOptions.NoGui && !CollectUserInput(pd)))
            {
               Log.Logger.Info(Resources.Msg_Abort);
               return ResConstants.MainResultCodes.ResultErrorCode;
            }
            // The selection is counted after the wizard. A run where nothing ends up selected is
            // an error, not a silent success.
            if (TargetInstallationsSets.SelectedCount == 0)
            {
               ShowMessage(Resources.NoProductSelected_Text, Resources.Title_TornetecPatch, MessageBoxButtons.OK, MessageBoxIcon.Error);
               return ResConstants.MainResultCodes.ResultErrorCode;
            }

            // Only reached with at least one selected instance and with TempExtractionDirectory
            // filled, which ApplyPatch needs for its later steps.
            return ApplyPatch(pd);
         }
         finally
         {
            // Runs on every exit from the try block, the early error returns included.
            PatchArchive.LocalDeleteDirectoryRecursiveWrapper();
         }
      }

      /// <summary>
      /// Fills TargetInstallationsSets with the active instances of the patch's main products whose
      /// version lies in the patch's range, that match --install and that no lock blocks and that do
      /// not have this patch yet. Returns the messages of the locks that blocked an instance.
      /// </summary>
      private static string FindTargetInstallations(PatchDescription pd)
      {
         // The --install value. An empty or missing value accepts every matching instance.
         string target = Options.ClOptions.Install;
         System.Text.StringBuilder lockMessages = new System.Text.StringBuilder();
         // Both shared lists are cleared first, so a second call starts fresh instead of adding
         // duplicates.
         TargetInstallationsSets.InstSetsList.Clear();
         DataStorePatch.PreReleasesList.Clear();

         // Walks patch element × main product code × installed instance. The same ARP entry can be
         // reached through several patch elements when their codes and ranges overlap.
         foreach (PatchDescriptionPatch patch in pd.Patch)
         {
            foreach (PatchDescriptionPatchMainProductCode code in patch.MainProductCode)
            {
               foreach (ArpMainEntry arp in ArpMainEntry.GetAllInstalledInstances(code.MainProductCode))
               {
                  MsiVersion version = arp.Version;
                  // The range is inclusive on both ends. With MinVersion 2.0 and MaxVersion 2.5,
                  // an instance at 2.5 passes and one at 2.6 is skipped. Instances with no
                  // readable version are skipped too.
                  if (!arp.IsActiveInstance || version == null ||
                      version.CompareTo(new MsiVersion(patch.MainProductVersion.MinVersion)) < 0 ||
                      version.CompareTo(new MsiVersion(patch.MainProductVersion.MaxVersion)) > 0)
                  {
                     Log.Logger.Info("Instance \"{0}\" (version {1}) is not active or not in the version range of the patch.", arp.ArpRegistryKeyName, version);
                     continue;
                  }
                  // When --install is given, the instance must match either its install folder
                  // (trailing separators and case ignored) or its ARP key name (case ignored).
                  if (!string.IsNullOrEmpty(target) &&
                      !IsInstallLocation(arp, target) &&
                      !string.Equals(target, arp.ArpRegistryKeyName, StringComparison.OrdinalIgnoreCase))
                  {
                     continue;
                  }

                  TargetInstallation targetInstallation = new TargetInstallation();
                  targetInstallation.TargetArpEntry = arp;
                  targetInstallation.TargetPatchDescription = patch;
                  // Every lock is evaluated instead of stopping at the first hit, so all matching
                  // lock messages end up in the text.
                  foreach (Level lockLevel in pd.Locks)
                  {
                     if (SessionManagerInformation.CheckLockConditions(arp, lockLevel.Action.ToString(), lockLevel.Level1.ToString(), lockLevel.UniqueName, lockLevel.SetupGuid, lockLevel.Version))
                     {
                        targetInstallation.IsBlockedInstallation = true;
                        targetInstallation.TargetProductsMessage.AppendLine(lockLevel.Message);
                     }
                  }
                  if (targetInstallation.IsBlockedInstallation)
                  {
                     Log.Logger.Info("Instance \"{0}\" is locked: {1}", arp.ArpRegistryKeyName, targetInstallation.TargetProductsMessage);
                     // Each blocked instance adds its install path and messages, so the "nothing
                     // patchable" message can show why every candidate was refused.
                     lockMessages.AppendLine().Append(Resources.Summary_InstallPathPrefix).Append(arp.InstallLocation).AppendLine().Append(targetInstallation.TargetProductsMessage);
                     continue;
                  }

                  // A null result from GetAllPatches is treated as no installed patches.
                  List<ArpPatchEntry> installedPatches = ArpPatchEntry.GetAllPatches(arp) ?? new List<ArpPatchEntry>();
                  // Both versions are compared in their MsiVersion string form, so notations that
                  // parse to the same version count as equal.
                  if (installedPatches.Any(installed => installed.Version.ToString() == new MsiVersion(pd.PatchVersion.MainPatchVersion).ToString()))
                  {
                     Log.Logger.Info("The patch is already installed on instance \"{0}\".", arp.ArpRegistryKeyName);
                     continue;
                  }
                  // Installed patches whose version is named in HidePatch are recorded as
                  // pre-releases. ApplyPatch removes their ARP entries after a successful install.
                  foreach (ArpPatchEntry installed in installedPatches.Where(i => pd.HidePatch.Any(hide => new MsiVersion(hide.MainPatchVersion).ToString() == i.Version.ToString())))
                  {
                     DataStorePatch.PreReleasesList.Add(installed.ArpRegistryKeyName);
                  }

                  Log.Logger.Info("Target installation: \"{0}\" in \"{1}\".", arp.ArpRegistryKeyName, arp.InstallLocation);
                  TargetInstallationsSets.InstSetsList.Add(targetInstallation);
               }
            }
         }
         // An empty string when no instance was blocked.
         return lockMessages.ToString();
      }

      /// <summary>
      /// The wizard: welcome and patch information, then the choice of installations. Next goes on,
      /// Back goes back, Cancel ends the install after a confirmation. False when the user cancelled.
      /// </summary>
      private static bool CollectUserInput(PatchDescription pd)
      {
         BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_CollectingUserInput);
         // Prefers the info text in the current UI language, for example "de" on a German system,
         // and otherwise takes the first entry. It is null only when the description has no Info
         // entries at all.
         PatchDescriptionInfo info = pd.Info.FirstOrDefault(i => i.Lang == System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                                     ?? pd.Info.FirstOrDefault();
         // Page 0 is the welcome and info dialog, page 1 the instance selection. Leaving page 1
         // with OK makes page 2, which ends the loop with true.
         int page = 0;
         while (page < 2)
         {
            DialogResult result;
            if (page == 0)
            {
               using (TornetecLastMinuteInfoDialog dialog = new TornetecLastMinuteInfoDialog())
               {
                  // Back is disabled on page 0, so page can never drop below zero.
                  dialog.btnBack.Enabled = false;
                  dialog.richTextBoxInfo.Text = Resources.ShowTornetecWelcomeDialog_lblWelcomeText + Environment.NewLine + Environment.NewLine +
                                                Resources.ShowTornetecWelcomeDialog_lblWelcomeInstallText + Environment.NewLine + Environment.NewLine +
                                                ((info != null) ? info.Value : string.Empty);
                  result = dialog.ShowDialog();
               }
            }
            else
            {
               // A new selection dialog is built each time page 1 is reached, for example after
               // going back from it and forward again.
               using (SelectProductInstancesToPatchDialog dialog = new SelectProductInstancesToPatchDialog(pd))
               {
                  result = dialog.ShowDialog();
               }
            }

            // Example: OK on page 0 gives 1, Back (Retry) gives 0 again, then OK and OK give 2 and
            // the wizard is done.
            if (result == DialogResult.OK)
            {
               page++;
            }
            else if (result == DialogResult.Retry)
            {
               page--;
            }
            else if (ShowMessage(Resources.ConfirmInstallCancelPatch_Text, Resources.ConfirmInstallCancel_Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Applies each .msp to the products of each chosen installation that it names, in one MSI
      /// transaction; then leaves a copy of the installer for the later uninstall, writes the ARP patch
      /// entries, runs CustomInstall.bat when the patch has one and writes the history log.
      /// </summary>
      private static ResConstants.MainResultCodes ApplyPatch(PatchDescription pd)
      {
         // Only instances the user (or the preset selection with --nogui) marked are processed.
         List<TargetInstallation> selected = TargetInstallationsSets.InstSetsList.Where(t => t.SelectedToUpdate).ToList();
         // Records per instance which product code / patch GUID pairs were attempted. ApplyPatch
         // writes an ARP patch entry only for instances with at least one pair.
         Dictionary<TargetInstallation, List<MsiProductCodePatchGuidPair>> applied = new Dictionary<TargetInstallation, List<MsiProductCodePatchGuidPair>>();

         BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_InstallingPatch);
         // One progress step per .msp file and instance. Example: two instances with three files
         // each give a maximum of 6, whatever the number of product codes per file.
         BackgroundWindow.SetProgressBarMaximum(selected.Sum(t => t.TargetPatchDescription.Files.MsiPatchFile.Count));
         BackgroundWindow.ShowProgressBar();

         bool rebootNeeded = false;
         bool reboot;
         // BeginTransaction returns 0 on success. If it fails, success starts false, so no patch
         // is tried, but EndTransaction is still called below.
         bool success = 0 == SetupGenMsiHelper.BeginTransaction(torneTec.SetupGen.Helpers.Constants.ApplyPatchTransactionName);
         foreach (TargetInstallation target in selected)
         {
            applied[target] = new List<MsiProductCodePatchGuidPair>();
            foreach (PatchDescriptionPatchFilesMsiPatchFile file in target.TargetPatchDescription.Files.MsiPatchFile)
            {
               foreach (PatchDescriptionPatchFilesMsiPatchFileProductCode code in file.ProductCode)
               {
                  // A file is applied only to the product codes actually installed in this
                  // instance. After the first failure every later call is skipped, though the
                  // loops still run for the progress bar.
                  if (success && target.TargetArpEntry.InstalledMsiProductCodes.Contains(code.ProductCode, StringComparer.OrdinalIgnoreCase))
                  {
                     // MsiPatchFilesOnDisk maps the description's file element to its extracted
                     // path in the temp folder.
                     uint result = SetupGenMsiHelper.InstallPatch(pd.MsiPatchFilesOnDisk[file], code.ProductCode, string.Empty, out reboot);
                     Log.Logger.Info("Applying \"{0}\" to product {1}: result {2}.", file.FileName, code.ProductCode, result);
                     // 3010 is the Windows "success, reboot required" code and counts as success.
                     // Any other non-zero result stops the remaining installs.
                     success = (result == 0) || (result == 3010);
                     rebootNeeded |= reboot;
                     applied[target].Add(new MsiProductCodePatchGuidPair(code.ProductCode, file.PatchGuid));
                  }
               }
               BackgroundWindow.ProgressBarIncrement(1);
            }
         }
         // The overall outcome is handed to EndTransaction, which can also report that a reboot is
         // needed. That is merged with the per-patch flags.
         SetupGenMsiHelper.EndTransaction(success, out reboot);
         rebootNeeded |= reboot;
         // On failure no files are copied and no ARP entries are written. Only the error message
         // and the error code are returned.
         if (!success)
         {
            ShowMessage(Resources.AplyPatchToProductError_Text, Resources.AplyPatchToProductError_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return ResConstants.MainResultCodes.ResultErrorCode;
         }

         BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_PostMsiActions);
         // The installer copy is made before the ARP entries, because each entry receives the path
         // of that copy.
         string localInstaller = CopyInstallerToLocalSetupFolder(pd);
         foreach (KeyValuePair<TargetInstallation, List<MsiProductCodePatchGuidPair>> pair in applied.Where(a => a.Value.Count > 0))
         {
            ArpMainEntry mainEntry = pair.Key.TargetArpEntry;
            ArpPatchEntryHelper.WriteArpEntryToRegistry(
               ArpPatchEntryHelper.GetArpPatchEntry(mainEntry.ArpRegistryKeyName, pd.PatchVersion.MainPatchVersion, GetArpValues(pd, mainEntry), pair.Value),
               localInstaller);
            // Each patched instance also gets a history entry naming its display name, the patch
            // postfix and the version.
            new GlobalLog().CreateGlobalLogEntry(GetDisplayName(mainEntry), "Update", "Installed " + pd.Arp.DisplayPostfix + " " + pd.PatchVersion.MainPatchVersion, Log.LogFileName);
         }
         // A recorded pre-release entry is removed only when its key name starts with the key name
         // of an instance that was actually patched. Entries of instances that were skipped stay.
         foreach (string preRelease in DataStorePatch.PreReleasesList.Where(p => applied.Any(a => a.Value.Count > 0 && p.StartsWith(a.Key.TargetArpEntry.ArpRegistryKeyName, StringComparison.OrdinalIgnoreCase))))
         {
            Log.Logger.Info("Remove the ARP entry of the pre-release \"{0}\".", preRelease);
            new ArpEntry(preRelease).RemoveArpEntryFromRegistry();
         }

         // CustomInstall.bat is optional. Its exit code is only logged and never changes the
         // result.
         FileInfo customBatch = new FileInfo(Path.Combine(TempExtractionDirectory.FullName, Constants.CustomBatchInstallFileName));
         if (customBatch.Exists)
         {
            string output;
            Log.Logger.Info("\"{0}\" ended with {1}.", customBatch.FullName, Execute.ExecuteCommand(customBatch, string.Empty, out output));
         }

         // Without a needed reboot, the install success note is shown.
         return Finish(rebootNeeded, Resources.AskUserForReboot_Install_Text, Resources.FinishedPatch_Note_Text);
      }

      /// <summary>
      /// Removes the patch --version from the installation --uninstall (the main ARP key the patch entry
      /// hangs below) in one MSI transaction and deletes its ARP entry.
      /// </summary>
      private static ResConstants.MainResultCodes Uninstall()
      {
         // Removal needs the same MSI version, reboot and MSI-activity checks as installation.
         if (!CheckPreconditions())
         {
            return ResConstants.MainResultCodes.ResultErrorCode;
         }
         // With --nogui ShowMessage answers Yes, so removal goes ahead without a question.
         if (ShowMessage(Resources.Boottrapper_Uninstall_ConfirmUninstallPatch_Text, Resources.Boottrapper_Uninstall_ConfirmUninstall_Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
         {
            Log.Logger.Info(Resources.Msg_Abort);
            return ResConstants.MainResultCodes.ResultErrorCode;
         }

         ArpPatchEntry patchEntry = null;
         try
         {
            // --uninstall may be a key name or an install folder. GetMainKeyName turns a folder
            // into the key name, and --version selects the patch entry below it.
            patchEntry = ArpPatchEntryHelper.GetArpPatchEntry(GetMainKeyName(Options.ClOptions.Uninstall), Options.ClOptions.Version);
         }
         catch (Exception ex)
         {
            Log.Logger.Error("Can't read the ARP entry of patch {0} of \"{1}\". Exception: \"{2}\".", Options.ClOptions.Version, Options.ClOptions.Uninstall, ex.Message);
         }
         // A read failure (logged above), a null entry and an entry whose registry key is missing
         // all lead to the same "not installed" message.
         if ((patchEntry == null) || !patchEntry.RegKeyExists)
         {
            ShowMessage(Resources.ProductNotInstalledError_Text, Resources.ProductNotInstalledError_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return ResConstants.MainResultCodes.ResultErrorCode;
         }

         BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_Uninstalling);
         // One progress step per recorded product code / patch GUID pair.
         BackgroundWindow.SetProgressBarMaximum(patchEntry.PatchedMsiProductCodes.Count);
         BackgroundWindow.ShowProgressBar();
         bool rebootNeeded = false;
         bool reboot;
         bool success = 0 == SetupGenMsiHelper.BeginTransaction(torneTec.SetupGen.Helpers.Constants.RemovePatchTransactionName);
         // Pairs are removed in stored order. After a failure the rest are skipped, but the
         // progress still advances to its maximum.
         foreach (MsiProductCodePatchGuidPair pair in patchEntry.PatchedMsiProductCodes)
         {
            if (success)
            {
               uint result = SetupGenMsiHelper.UninstallPatch(pair.PatchGuid, pair.ProductCode, string.Empty, out reboot);
               Log.Logger.Info("Removing patch {0} from product {1}: result {2}.", pair.PatchGuid, pair.ProductCode, result);
               // As in ApplyPatch, 0 and 3010 count as success.
               success = (result == 0) || (result == 3010);
               rebootNeeded |= reboot;
            }
            BackgroundWindow.ProgressBarIncrement(1);
         }
         SetupGenMsiHelper.EndTransaction(success, out reboot);
         rebootNeeded |= reboot;
         if (!success)
         {
            ShowMessage(Resources.UninstallPatchFromProductError_Text, Resources.UninstallPatchFromProductError_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return ResConstants.MainResultCodes.ResultErrorCode;
         }

         // The ARP entry is deleted only after the MSI transaction succeeded, so a failed removal
         // stays listed.
         patchEntry.RemoveArpEntryFromRegistry();
         new GlobalLog().CreateGlobalLogEntry(Options.ClOptions.Uninstall, "Update", "Removed " + patchEntry.ArpRegistryKeyName, Log.LogFileName);
         // A null note means no completion message is shown when no reboot is needed.
         return Finish(rebootNeeded, Resources.AskUserForReboot_UninstallPatch_Text, null);
      }

      /// <summary>
      /// The main ARP key of an installation given by its key name or by its installation folder.
      /// </summary>
      private static string GetMainKeyName(string keyNameOrFolder)
      {
         // Scans the machine-wide Uninstall subkeys, opened read-only.
         using (Microsoft.Win32.RegistryKey uninstallKeys = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", false))
         {
            // A missing Uninstall key gives an empty list, so the input comes back unchanged.
            foreach (string keyName in (uninstallKeys != null) ? uninstallKeys.GetSubKeyNames() : new string[0])
            {
               try
               {
                  // Only the install folder is compared here. Example: "C:\Prog\App\" matches an
                  // InstallLocation of "c:\prog\app" and returns that key's name. A value that is
                  // already a key name falls through to the end.
                  if (IsInstallLocation(new ArpMainEntry(keyName), keyNameOrFolder))
                  {
                     return keyName;
                  }
               }
               catch (Exception)
               {
                  // no main entry of this installer
               }
            }
         }
         // Returned unchanged when no entry's folder matches, so the caller then treats the value
         // as a key name.
         return keyNameOrFolder;
      }

      /// <summary>
      /// True when folder is the installation folder of the ARP entry (trailing separators and case aside).
      /// </summary>
      private static bool IsInstallLocation(ArpEntry arp, string folder)
      {
         // Trailing slashes and backslashes are trimmed on both sides, and a null InstallLocation
         // counts as empty. Example: "C:\A\" equals "c:\a".
         return string.Equals(folder.TrimEnd('\\', '/'), (arp.InstallLocation ?? "").TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// MSI 4.5 or later, no pending reboot (unless --ignorependingreboot), no other MSI running.
      /// </summary>
      private static bool CheckPreconditions()
      {
         // A null version, meaning none could be read, is handled like a version below 4.5.
         MsiVersion msiVersion = SetupGenMsiHelper.GetMsiVersion();
         // Compared as MsiVersion, not as text, so for example 5.0 passes and 4.0 fails.
         if (msiVersion == null || msiVersion.CompareTo(new MsiVersion("4.5")) < 0)
         {
            ShowMessage(Resources.CheckPreconditionsPatch_NotMsi45ErrorBoxMessage_Text, Resources.CheckPreconditions_NotMsi45ErrorBoxMessage_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
         }
         // --ignorependingreboot skips this check completely.
         if (!Options.ClOptions.IgnorePendingReboot && RebootRequired.CheckIsPreviousRebootRequired())
         {
            ShowMessage(Resources.Msg_Error_PreviousRebootRequired, Resources.Title_TornetecPatch, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
         }
         BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_WaitMSI);
         // A true result from this poll means MSI work is in progress, and the run stops with an
         // error.
         if (SetupGenMsiHelper.PollIsNoMsiInProgress(1, 3))
         {
            ShowMessage(Resources.Msg_Error_RunningMsiOperations, Resources.Title_TornetecPatch, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
         }
         return true;
      }

      /// <summary>
      /// The programs the patch's RunningPrograms.ini names must not run: the user may close them and
      /// retry, end them (Ignore) or abort; with --nogui they are ended. False when aborted.
      /// </summary>
      private static bool CheckRunningPrograms()
      {
         string programsFile = Path.Combine(TempExtractionDirectory.FullName, Constants.RunningProgramsFileName);
         // Without RunningPrograms.ini in the extracted data, no programs are checked.
         if (!File.Exists(programsFile))
         {
            return true;
         }
         BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_CheckRunningProgs);
         IList<string> running;
         // Repeats while the check reports programs still running, so Retry simply checks again. A
         // false result from the check ends the loop and lets the install go on.
         while (RunningPrograms.CheckRunningPrograms(programsFile, Constants.RunningProgramsSectionName, out running) && running.Count > 0)
         {
            DialogResult answer = ShowMessage(Resources.Msg_CloseRunningPrograms + Environment.NewLine + string.Join(Environment.NewLine, running),
                                              Resources.Title_RunningPrograms, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
            // Abort ends the install, and the caller logs the abort and returns the error code.
            if (answer == DialogResult.Abort)
            {
               return false;
            }
            // Ignore, which is also what ShowMessage answers under --nogui, ends the listed
            // processes and goes on without checking again.
            if (answer == DialogResult.Ignore)
            {
               RunningPrograms.KillProceses(running);
               break;
            }
         }
         return true;
      }

      /// <summary>
      /// Copies the installer without its payload (MergedPatchInstaller.exe) and the libraries beside
      /// this program to &lt;CommonApplicationData&gt;\torneTec\Setup\&lt;patch&gt;\Bootstrapper, from where it
      /// removes the patch later. Returns the path of the copy.
      /// </summary>
      private static string CopyInstallerToLocalSetupFolder(PatchDescription pd)
      {
         // The path is built by concatenation, with the braces stripped from the GUID. Example:
         // GUID "{ABC}" and version "1.2" give "ABC_1.2" between the two template parts.
         string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Constants.CommonPatchInstallerPathTemplate1 +
                         pd.PatchVersion.MainPatchGuid.Trim('{', '}') + "_" + pd.PatchVersion.MainPatchVersion + Constants.CommonPatchInstallerPathTemplate2;
         // CreateDirectory does nothing when the folder already exists.
         Directory.CreateDirectory(folder);
         string localInstaller = Path.Combine(folder, Constants.PatchArchivePatchInstallerName);
         // Existing files are overwritten, so installing the same patch again replaces the earlier
         // copy.
         File.Copy(Path.Combine(TempExtractionDirectory.FullName, Constants.PatchArchivePatchInstallerName), localInstaller, true);
         // The suffix checks are case-sensitive. Exceptions from the copies are not caught here
         // and reach the catch in Main.
         foreach (string library in Directory.GetFiles(Application.StartupPath).Where(f => f.EndsWith(".dll") || f.EndsWith(".so") || f.EndsWith(".dll.config")))
         {
            File.Copy(library, Path.Combine(folder, Path.GetFileName(library)), true);
         }
         Log.Logger.Info("Copied the installer to \"{0}\".", localInstaller);
         return localInstaller;
      }

      /// <summary>
      /// The ARP values of a patch entry from the patch description's Arp element.
      /// </summary>
      private static Dictionary<string, string> GetArpValues(PatchDescription pd, ArpMainEntry mainEntry)
      {
         Dictionary<string, string> values = new Dictionary<string, string>();
         // Uses the patch's own DisplayName when set, otherwise the main entry's display name. The
         // postfix is appended in both cases.
         values["DisplayName"] = (string.IsNullOrEmpty(pd.Arp.DisplayName) ? GetDisplayName(mainEntry) : pd.Arp.DisplayName) + " " + pd.Arp.DisplayPostfix;
         values["Publisher"] = pd.Arp.Publisher;
         values["UrlInfoAbout"] = pd.Arp.URLInfoAbout;
         values["DisplayVersion"] = pd.Arp.DisplayVersion;
         values["Contact"] = pd.Arp.Contact;
         values["HelpLink"] = pd.Arp.HelpLink;
         values["Comments"] = pd.Arp.Comments;
         values["HelpTelephone"] = pd.Arp.HelpTelephone;
         values["Readme"] = pd.Arp.Readme;
         values["UrlUpdateInfo"] = pd.Arp.URLUpdateInfo;
         values["ParentKeyName"] = mainEntry.ArpRegistryKeyName;
         values["ParentDisplayName"] = GetDisplayName(mainEntry);
         // An invisible patch gets SystemComponent "1", so the patch entry is not listed on its
         // own.
         values["SystemComponent"] = pd.Arp.Visible ? "0" : "1";
         // Empty or null values are left out, so for example a patch without Contact writes no
         // Contact value.
         return values.Where(v => !string.IsNullOrEmpty(v.Value)).ToDictionary(v => v.Key, v => v.Value);
      }

      /// <summary>
      /// The main entry's DisplayName registry value, or the key name when there is no such value.
      /// A non-string value gives null.
      /// </summary>
      private static string GetDisplayName(ArpMainEntry entry)
      {
         return entry.Values.ContainsKey("DisplayName") ? entry.Values["DisplayName"].data as string : entry.ArpRegistryKeyName;
      }

      /// <summary>
      /// Marks a needed reboot; asks for it (GUI) or starts it (--nogui without --noreboot), otherwise
      /// tells that the work is done.
      /// </summary>
      private static ResConstants.MainResultCodes Finish(bool rebootNeeded, string rebootQuestion, string finishedNote)
      {
         BackgroundWindow.SetProgressBarActivity(Resources.BackgroundWindow_Activity_Finishing);
         // No reboot: show the optional note and return plain success.
         if (!rebootNeeded)
         {
            if (finishedNote != null)
            {
               ShowMessage(finishedNote, Resources.Finished_Note_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return ResConstants.MainResultCodes.ResultNoErrorCode;
         }

         Log.Logger.Info("A reboot is required.");
         // The pending reboot is recorded before asking, so it is kept even when the user says No.
         RebootRequired.SetIsPrevRebootRequired();
         // Under --nogui the reboot starts unless --noreboot is set. Otherwise the user's answer
         // decides.
         bool reboot = Options.ClOptions.NoGui
            ? !Options.ClOptions.NoReboot
            : ShowMessage(rebootQuestion, Resources.AskUserForReboot_Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
         if (reboot && Environment.OSVersion.Platform == PlatformID.Win32NT)
         {
            // Asks Windows to restart after a 10-second delay. Starting it does not wait for the
            // restart.
            Process.Start("shutdown.exe", "/r /t 10");
         }
         // The reboot flag is returned whether or not a restart was started.
         return ResConstants.MainResultCodes.ResultRebootNeededCode;
      }

      /// <summary>
      /// Shows a message box; with --nogui it only logs the text and answers OK, Yes or Ignore: go on.
      /// </summary>
      private static DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
      {
         // Every message is logged first, so --nogui runs leave the same texts in the log.
         Log.Logger.Info("{0}: {1}", caption, text);
         if (Options.ClOptions.NoGui)
         {
            // Fixed answers: OK for OK boxes, Yes for Yes/No questions, and Ignore for every other
            // button set, such as Abort/Retry/Ignore.
            return (buttons == MessageBoxButtons.OK) ? DialogResult.OK : (buttons == MessageBoxButtons.YesNo) ? DialogResult.Yes : DialogResult.Ignore;
         }
         return MessageBox.Show(text, caption, buttons, icon);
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
            // CRLF is first turned into LF, then every LF into the platform newline. Without the
            // first step a CRLF would become CR plus a newline.
            txtHelp.Text = text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Dock = DockStyle.Bottom;

            dialog.Controls.Add(txtHelp);
            // The text box fills whatever space the bottom-docked OK button leaves.
            dialog.Controls.Add(btnOk);
            dialog.AcceptButton = btnOk;
            // The same button serves for Enter and Esc, so both keys close the dialog.
            dialog.CancelButton = btnOk;
            dialog.ActiveControl = btnOk;
            dialog.Text = caption;
            dialog.ClientSize = new Size(880, 560);
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.ShowDialog();
         }
      }

      /// <summary>
      /// Exceptions on the UI thread go through the same reporting as other unhandled errors, and
      /// the error flag is set.
      /// </summary>
      private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
      {
         ReportUnhandledError(e.Exception);
      }

      /// <summary>
      /// The runtime ends the process after this handler; the exit code then still carries the error flag.
      /// </summary>
      private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
      {
         // The error flag is set before the process may end.
         ReportUnhandledError(e.ExceptionObject);
         if (e.IsTerminating)
         {
            // Main's finally block does not run when the runtime terminates here, so the logs are
            // copied and the exit code is set directly.
            CopyLogFiles();
            Environment.Exit((int)m_MainResult);
         }
      }

      /// <summary>
      /// Sets the error flag and shows the error (only logs it with --nogui). Objects that are no
      /// Exception get the general texts.
      /// </summary>
      private static void ReportUnhandledError(object error)
      {
         // Set first, so the exit code carries the error even if showing the dialog fails.
         m_MainResult |= ResConstants.MainResultCodes.ResultErrorCode;

         Exception ex = error as Exception;
         string shortMsg = (ex != null) ? ResConstants.UnhandledExceptionShortMsg : ResConstants.UnhandledErrorShortMsg;
         string longMsg = (ex != null) ? ex.ToString() : ResConstants.UnhandledErrorLongMsg;

         // ClOptions may still be null when the error happens before parsing. In that case the
         // dialog is shown.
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
            // The same temp folder that Main passed to the logger.
            DirectoryInfo source = new DirectoryInfo(Path.Combine(Path.GetTempPath(), TempLogDirectoryName));
            string destination = Path.Combine(Path.Combine(Path.Combine(
               Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec"),
               torneTecPatch.PatchInstallerInformation.CleanPatchInstallerInternalName), Constants.GlobalsTORNETECInstallerLogdirExt);
            Log.Logger.Info("Copy the log files from \"{0}\" to \"{1}\".", source.FullName, destination);
            // Any failure, such as a missing source folder, is caught below and only logged, so
            // copying logs never changes the exit code.
            Directory.CreateDirectory(destination);
            foreach (FileInfo file in source.GetFiles())
            {
               // Existing log files at the destination are overwritten by the newer copies.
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
