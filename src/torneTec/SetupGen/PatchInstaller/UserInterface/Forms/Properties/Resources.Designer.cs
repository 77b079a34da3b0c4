namespace torneTec.SetupGen.PatchInstaller.UserInterface.Forms.Properties {
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    resourceMan = new System.Resources.ResourceManager("torneTec.SetupGen.PatchInstaller.UserInterface.Forms.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static string AplyPatchToProductError_Caption {
            get => ResourceManager.GetString("AplyPatchToProductError_Caption", resourceCulture);
        }
        
        internal static string AplyPatchToProductError_Text {
            get => ResourceManager.GetString("AplyPatchToProductError_Text", resourceCulture);
        }
        
        internal static string AskUserForReboot_Caption {
            get => ResourceManager.GetString("AskUserForReboot_Caption", resourceCulture);
        }
        
        internal static string AskUserForReboot_Install_Text {
            get => ResourceManager.GetString("AskUserForReboot_Install_Text", resourceCulture);
        }
        
        internal static string AskUserForReboot_UninstallPatch_Text {
            get => ResourceManager.GetString("AskUserForReboot_UninstallPatch_Text", resourceCulture);
        }
        
        internal static string BackgroundWindow_Activity_CheckRunningProgs {
            get => ResourceManager.GetString("BackgroundWindow_Activity_CheckRunningProgs", resourceCulture);
        }
        
        internal static string BackgroundWindow_Activity_CollectingUserInput {
            get => ResourceManager.GetString("BackgroundWindow_Activity_CollectingUserInput", resourceCulture);
        }
        
        internal static string BackgroundWindow_Activity_Finishing {
            get => ResourceManager.GetString("BackgroundWindow_Activity_Finishing", resourceCulture);
        }
        
        internal static string BackgroundWindow_Activity_InitializingPatch {
            get => ResourceManager.GetString("BackgroundWindow_Activity_InitializingPatch", resourceCulture);
        }
        
        internal static string BackgroundWindow_Activity_InstallingPatch {
            get => ResourceManager.GetString("BackgroundWindow_Activity_InstallingPatch", resourceCulture);
        }
        
        internal static string BackgroundWindow_Activity_PostMsiActions {
            get => ResourceManager.GetString("BackgroundWindow_Activity_PostMsiActions", resourceCulture);
        }
        
        internal static string BackgroundWindow_Activity_Uninstalling {
            get => ResourceManager.GetString("BackgroundWindow_Activity_Uninstalling", resourceCulture);
        }
        
        internal static string BackgroundWindow_Activity_WaitMSI {
            get => ResourceManager.GetString("BackgroundWindow_Activity_WaitMSI", resourceCulture);
        }
        
        internal static string Boottrapper_Uninstall_ConfirmUninstall_Caption {
            get => ResourceManager.GetString("Boottrapper_Uninstall_ConfirmUninstall_Caption", resourceCulture);
        }
        
        internal static string Boottrapper_Uninstall_ConfirmUninstallPatch_Text {
            get => ResourceManager.GetString("Boottrapper_Uninstall_ConfirmUninstallPatch_Text", resourceCulture);
        }
        
        internal static string CheckPreconditions_NotAdminErrorBoxMessage_Caption {
            get => ResourceManager.GetString("CheckPreconditions_NotAdminErrorBoxMessage_Caption", resourceCulture);
        }
        
        internal static string CheckPreconditions_NotMsi45ErrorBoxMessage_Caption {
            get => ResourceManager.GetString("CheckPreconditions_NotMsi45ErrorBoxMessage_Caption", resourceCulture);
        }
        
        internal static string CheckPreconditionsPatch_NotAdminErrorBoxMessage_Text {
            get => ResourceManager.GetString("CheckPreconditionsPatch_NotAdminErrorBoxMessage_Text", resourceCulture);
        }
        
        internal static string CheckPreconditionsPatch_NotMsi45ErrorBoxMessage_Text {
            get => ResourceManager.GetString("CheckPreconditionsPatch_NotMsi45ErrorBoxMessage_Text", resourceCulture);
        }
        
        internal static string ConfirmInstallCancel_Caption {
            get => ResourceManager.GetString("ConfirmInstallCancel_Caption", resourceCulture);
        }
        
        internal static string ConfirmInstallCancelPatch_Text {
            get => ResourceManager.GetString("ConfirmInstallCancelPatch_Text", resourceCulture);
        }
        
        internal static string ConfirmUninstallCancel_Text {
            get => ResourceManager.GetString("ConfirmUninstallCancel_Text", resourceCulture);
        }
        
        internal static string CopyRight_String {
            get => ResourceManager.GetString("CopyRight_String", resourceCulture);
        }
        
        internal static string Error_Cannot_install_update {
            get => ResourceManager.GetString("Error_Cannot_install_update", resourceCulture);
        }
        
        internal static string Error_conditions_not_met {
            get => ResourceManager.GetString("Error_conditions_not_met", resourceCulture);
        }
        
        internal static string Finished_Note_Caption {
            get => ResourceManager.GetString("Finished_Note_Caption", resourceCulture);
        }
        
        internal static string FinishedPatch_Note_Text {
            get => ResourceManager.GetString("FinishedPatch_Note_Text", resourceCulture);
        }
        
        internal static System.Drawing.Bitmap imgdSPACELogo {
            get => (System.Drawing.Bitmap)ResourceManager.GetObject("imgdSPACELogo", resourceCulture);
        }
        
        internal static System.Drawing.Bitmap imgMainWindowBackground {
            get => (System.Drawing.Bitmap)ResourceManager.GetObject("imgMainWindowBackground", resourceCulture);
        }
        
        internal static string Msg_Abort {
            get => ResourceManager.GetString("Msg_Abort", resourceCulture);
        }
        
        internal static string Msg_CloseRunningPrograms {
            get => ResourceManager.GetString("Msg_CloseRunningPrograms", resourceCulture);
        }
        
        internal static string Msg_Error_GlobalErrors {
            get => ResourceManager.GetString("Msg_Error_GlobalErrors", resourceCulture);
        }
        
        internal static string Msg_Error_PreviousRebootRequired {
            get => ResourceManager.GetString("Msg_Error_PreviousRebootRequired", resourceCulture);
        }
        
        internal static string Msg_Error_RunningMsiOperations {
            get => ResourceManager.GetString("Msg_Error_RunningMsiOperations", resourceCulture);
        }
        
        internal static string Msg_NoCompatLayerPatch {
            get => ResourceManager.GetString("Msg_NoCompatLayerPatch", resourceCulture);
        }
        
        internal static string Msg_Patch_Set_Not_Active {
            get => ResourceManager.GetString("Msg_Patch_Set_Not_Active", resourceCulture);
        }
        
        internal static string Msg_UninstallNotSupported {
            get => ResourceManager.GetString("Msg_UninstallNotSupported", resourceCulture);
        }
        
        internal static string NoPatchableProductInstalledError_Caption {
            get => ResourceManager.GetString("NoPatchableProductInstalledError_Caption", resourceCulture);
        }
        
        internal static string NoPatchableProductInstalledError_Text {
            get => ResourceManager.GetString("NoPatchableProductInstalledError_Text", resourceCulture);
        }
        
        internal static string NoProductSelected_Text {
            get => ResourceManager.GetString("NoProductSelected_Text", resourceCulture);
        }
        
        internal static string PatchDataExtractionError_Caption {
            get => ResourceManager.GetString("PatchDataExtractionError_Caption", resourceCulture);
        }
        
        internal static string PatchDataExtractionError_Text {
            get => ResourceManager.GetString("PatchDataExtractionError_Text", resourceCulture);
        }
        
        internal static string PatchDescription {
            get => ResourceManager.GetString("PatchDescription", resourceCulture);
        }
        
        internal static string PatchInstaller_Main_UnhandledErrorLongMsg {
            get => ResourceManager.GetString("PatchInstaller_Main_UnhandledErrorLongMsg", resourceCulture);
        }
        
        internal static string PatchInstaller_Main_UnhandledErrorShortMsg {
            get => ResourceManager.GetString("PatchInstaller_Main_UnhandledErrorShortMsg", resourceCulture);
        }
        
        internal static string PatchInstaller_Main_UnhandledExceptionShortMsg {
            get => ResourceManager.GetString("PatchInstaller_Main_UnhandledExceptionShortMsg", resourceCulture);
        }
        
        internal static string ProductIncompatibelWithPatchError_Caption {
            get => ResourceManager.GetString("ProductIncompatibelWithPatchError_Caption", resourceCulture);
        }
        
        internal static string ProductIncompatibelWithPatchError_Text {
            get => ResourceManager.GetString("ProductIncompatibelWithPatchError_Text", resourceCulture);
        }
        
        internal static string ProductNotInstalledError_Caption {
            get => ResourceManager.GetString("ProductNotInstalledError_Caption", resourceCulture);
        }
        
        internal static string ProductNotInstalledError_Text {
            get => ResourceManager.GetString("ProductNotInstalledError_Text", resourceCulture);
        }
        
        internal static string ShowTornetecWelcomeDialog_lblWelcomeInstallText {
            get => ResourceManager.GetString("ShowTornetecWelcomeDialog_lblWelcomeInstallText", resourceCulture);
        }
        
        internal static string ShowTornetecWelcomeDialog_lblWelcomeRemoveText {
            get => ResourceManager.GetString("ShowTornetecWelcomeDialog_lblWelcomeRemoveText", resourceCulture);
        }
        
        internal static string ShowTornetecWelcomeDialog_lblWelcomeText {
            get => ResourceManager.GetString("ShowTornetecWelcomeDialog_lblWelcomeText", resourceCulture);
        }
        
        internal static string String1BackgroundWindow_Activity_ExtraxtPatchData {
            get => ResourceManager.GetString("String1BackgroundWindow_Activity_ExtraxtPatchData", resourceCulture);
        }
        
        internal static string Summary_InstallPathPrefix {
            get => ResourceManager.GetString("Summary_InstallPathPrefix", resourceCulture);
        }
        
        internal static string TempDirectoryCreateError_Text {
            get => ResourceManager.GetString("TempDirectoryCreateError_Text", resourceCulture);
        }
        
        internal static string Title_TornetecPatch {
            get => ResourceManager.GetString("Title_TornetecPatch", resourceCulture);
        }
        
        internal static string Title_NoCompatLayer {
            get => ResourceManager.GetString("Title_NoCompatLayer", resourceCulture);
        }
        
        internal static string Title_RunningPrograms {
            get => ResourceManager.GetString("Title_RunningPrograms", resourceCulture);
        }
        
        internal static string UIAction_ShowUIDialogWithStdSize_ConfirmInstallCancel_Caption {
            get => ResourceManager.GetString("UIAction_ShowUIDialogWithStdSize_ConfirmInstallCancel_Caption", resourceCulture);
        }
        
        internal static string UIAction_ShowUIDialogWithStdSize_ConfirmInstallCancel_Text {
            get => ResourceManager.GetString("UIAction_ShowUIDialogWithStdSize_ConfirmInstallCancel_Text", resourceCulture);
        }
        
        internal static string Uninstall_ConfirmUninstall_Caption {
            get => ResourceManager.GetString("Uninstall_ConfirmUninstall_Caption", resourceCulture);
        }
        
        internal static string UninstallPatchFromProductError_Caption {
            get => ResourceManager.GetString("UninstallPatchFromProductError_Caption", resourceCulture);
        }
        
        internal static string UninstallPatchFromProductError_Text {
            get => ResourceManager.GetString("UninstallPatchFromProductError_Text", resourceCulture);
        }
    }
}
