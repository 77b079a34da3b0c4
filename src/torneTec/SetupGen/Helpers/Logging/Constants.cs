using NLog;

namespace torneTec.SetupGen.Helpers.Logging
{
    /// <summary>
    /// Provides some Constants for supporting logging, e.g. from seperate application parts.
    /// </summary>
    public static class Constants
    {
        // Logging application settings

        /// <summary>
        /// Only errors and higher will be displayed in the console. This way, simple users should not
        /// be distracted by console outputs.
        /// </summary>
        public static readonly LogLevel LogToConsoleConfigMinLevel = LogLevel.Error;
        /// <summary>
        /// The console NLog target name. This name can be used by specific application parts
        /// to identify the "Console" target amongst the other targets and modify its properties 
        /// (such us log level).
        /// </summary>
        public const string LogToConsoleConfigTargetName = "Console";
        /// <summary>
        /// The layout of the lines written to the console.
        /// </summary>
        public const string LogToConsoleConfigLayout = @"${date:format=HH\:mm\:ss} ${level:uppercase=true:padding=-5:fixedLength=true} ${callsite}: ${message}";

        /// <summary>
        /// All NLog entries will be logged to a temporary file. This is very useful for debugging purposes.
        /// </summary>
        public static readonly LogLevel LogToFileConfigMinLevel = LogLevel.Trace;
        /// <summary>
        /// The file NLog target name. This name can be used by specific application parts
        /// to identify the "File" target amongst the other targets and modify its properties 
        /// (such us log level or file name).
        /// </summary>
        public const string LogToFileConfigTargetName = "LogToFile";
        /// <summary>
        /// By default lines written to the file will be written to a temporary folder stored in the
        /// environment variable %TMP%. If the variable is not defined, the path %APPDATA%\Local\Temp
        /// will be used alternatively.
        /// The folder structure and the file-name itself can be changed over the NLog's configuration API.
        /// Note: The file will be overwritten with every restart of the application.
        /// </summary>
        public const string LogToFileConfigFileName = @"${tempdir}/torneTecInstaller/torneTecInstaller.log";
        /// <summary>
        /// The line layout (format) of the debug file's lines.
        /// </summary>
        public const string LogToFileConfigLayout = @"${counter:sequence=LogToFile:padding=5:fixedLength=true} ${longdate} ${level:uppercase=true:padding=-5:fixedLength=true} ${callsite}:${literal:text=\t;} ${message}";
        /// <summary>
        /// Default encoding of the trace-file. UTF-8 is used, so localized characters etc. can be written to the file.
        /// </summary>
        public const string LogToFileConfigEncoding = @"utf-8";

        /// <summary>
        /// To be able to use the torneTec .exe tools in PATH to be able to restore runtime DBs e.g., the MSI installer 
        /// adds their tools location to the windows PATH variable.
        /// Since the torneTec Simulator Update application may have to be run before the installation of some torneTec products,
        /// it includes the location of the same tools as well in the PATH variable (if not removed).
        /// In some distributions (e.g. VS2008 on Win7 x64) the application's setup has stored the appropriate path settings in 
        /// the registry to be able to add it to the PATH variable persistently.
        /// Here the location is identified where it can be obtained
        /// (Note: Since the settings affect the initial user's environment, the application must not be *runas* using 
        /// a different user account).
        /// </summary>
        public const string InstallToolPathExtensionRegKeyName = @"SOFTWARE\torneTec\Tools\Install";
    }
}
