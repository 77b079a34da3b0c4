using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using NLog;
using NLog.Config;
using NLog.Targets;

namespace torneTec.SetupGen.Helpers.Logging
{
    public static class Log
    {
        /// <summary>
        /// This is the logger which should be used for the app. It is shared (as a singleton)
        /// among all classes.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public static readonly Logger Logger = LogManager.GetLogger("torneTec");

        /// <summary>
        /// Helper property to fetch the logfile name
        /// </summary>
        public static string LogFileName { get; private set; } = string.Empty;

        static Log()
        {
            var config = LogManager.Configuration;
            if (null == config)
            {
                //////////////////////////////////////////////////////////////////////
                //
                // Create the NLOG configuration, = Log output targets and rules:
                //
                // Info: 
                // Nlog Layout description: 
                //              https://github.com/nlog/nlog/wiki/Layout-Renderers
                //              https://nlog-project.org/config/?tab=layout-renderers
                //

                config = new LoggingConfiguration();

                //
                // Just log everything into one logfile:
                //

                // get temp path for LogFile without using windows forms
                var fileTarget = new FileTarget();
                config.AddTarget("LogToFile", fileTarget);
                fileTarget.Name = "LogToFile";
                fileTarget.Layout =
                    "${counter:sequence=LogToFile:padding=5:fixedLength=true} ${longdate} ${level:uppercase=true:padding=-5:fixedLength=true} ${callsite}:${literal:text=\t;} ${message}";
                fileTarget.FileName = "${tempdir}/torneTecInstaller/torneTecInstaller.log";
                fileTarget.Encoding = Encoding.UTF8;

                var fileLogRule = new LoggingRule("*", Constants.LogToFileConfigMinLevel, fileTarget);

                config.LoggingRules.Add(fileLogRule);

                LogFileName = fileTarget.FileName.Render(LogEventInfo.CreateNullEvent());

                //
                // Log warnings and up to the console
                //
                var consoleTarget = new ConsoleTarget();
                config.AddTarget("Console", consoleTarget);
                consoleTarget.Name = "Console";
                consoleTarget.Layout =
                    "${date:format=HH\\:mm\\:ss} ${level:uppercase=true:padding=-5:fixedLength=true} ${callsite}: ${message}";
                consoleTarget.Error = true;

                var consoleLogRule = new LoggingRule("*", Constants.LogToConsoleConfigMinLevel, consoleTarget);
                config.LoggingRules.Add(consoleLogRule);

                LogManager.Configuration = config;
                //
                //////////////////////////////////////////////////////////////////////
            }
            else
            {
                var logFile = config.FindTargetByName("LogToFile") as FileTarget;
                if (logFile != null)
                {
                    LogFileName = logFile.FileName.Render(LogEventInfo.CreateNullEvent());
                }
            }
        }

        public static string FullStackTrace(this Exception ex)
        {
            if (ex == null)
            {
                return "Error calling FullStackTrace: parameter must not be null.";
            }
            var exception_count = 0;
            var e = ex.InnerException;
            var sb = new StringBuilder(ex.StackTrace);
            while (null != e && 50 > exception_count)
            {
                sb.Insert(0, e.StackTrace);
                sb.Insert(0, Environment.NewLine);
                sb.Insert(0, "]");
                sb.Insert(0, e.Message);
                sb.Insert(0, " [");
                sb.Insert(0, Environment.NewLine);
                e = e.InnerException;
                exception_count++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Generate log entries identifying the location on disk (so we don't get confused when multiple
        /// versions of the same .exe live side by side on disk as they do for debug vs.release builds)
        /// as well as the current filesystem directory (just in case we do need the pathname for .exe vs.
        /// current dir to make any sense of those log files that out .exe might access).
        /// </summary>
        public static void LogExecutableVersionAndPath()
        {
            Logger.Trace("----------------------------- Begin: -----------------------------");
            Logger.Trace("Executable: \"{0}\"", Application.ExecutablePath);
            Logger.Trace("Executable version: {0} {1}", Application.ProductVersion,
#if DEBUG
                            "(debug)");
#else
"(release)");
#endif
            Logger.Trace("Current directory: {0}", Directory.GetCurrentDirectory());
            Logger.Trace("Collected file information:");

            try
            {
                var dir = new DirectoryInfo(Application.StartupPath);
                foreach (var fileInfo in dir.GetFiles("*.exe"))
                {
                    var version = string.Empty;
                    var fvi = FileVersionInfo.GetVersionInfo(fileInfo.FullName);
                    if (!string.IsNullOrEmpty(fvi.FileVersion))
                    {
                        version = fvi.FileVersion;
                    }
                    Logger.Trace("File: \"{0}\" version: \"{1}\"", fileInfo.FullName, version);
                }
                foreach (var fileInfo in dir.GetFiles("*.dll"))
                {
                    var version = string.Empty;
                    var fvi = FileVersionInfo.GetVersionInfo(fileInfo.FullName);
                    if (!string.IsNullOrEmpty(fvi.FileVersion))
                    {
                        version = fvi.FileVersion;
                    }
                    Logger.Trace("File: \"{0}\" version: \"{1}\"", fileInfo.FullName, version);
                }
            }
            catch (Exception)
            {
            }

            Logger.Trace("------------------------------------------------------------------");
        }

        public static void SetNewLoggingFile(string fileName)
        {
            var config = LogManager.Configuration;
            var target = config.FindTargetByName("LogToFile");
            var succeeded = false;
            string oldLogFileName = null;

            if (null != target && target is FileTarget)
            {
                try
                {
                    oldLogFileName = LogFileName;
                    ((FileTarget)target).FileName = fileName;
                    LogFileName = ((FileTarget)target).FileName.Render(LogEventInfo.CreateNullEvent());
                    succeeded = true;
                }
                catch (Exception e)
                {
                    Logger.Error("Redirecting the log file location to \"{0}\" failed. Exception: {1}.",
                        fileName, e.Message);
                    Logger.Error(FullStackTrace(e));
                    succeeded = false;
                }
            }

            if (succeeded)
            {
                Logger.Trace("Logging was redirected from file \"{0}\" to \"{1}\".", oldLogFileName, fileName);
                LogExecutableVersionAndPath();
            }
        }

        public static void LogEnvars()
        {
            Logger.Trace("------------------------------------------------------------------");
            Logger.Info("EnvironmentVariables for this process: ");
            var environmentVariables = Environment.GetEnvironmentVariables();
            foreach (DictionaryEntry de in environmentVariables)
            {
                Logger.Info("  {0} = {1}", de.Key, de.Value);
            }
            Logger.Trace("------------------------------------------------------------------");
            Logger.Info("System EnvironmentVariables: ");
            {
                var environmentVariablesSystem = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Machine);
                foreach (DictionaryEntry de in environmentVariablesSystem)
                {
                    Logger.Info("  {0} = {1}", de.Key, de.Value);
                }
            }
            Logger.Trace("------------------------------------------------------------------");
        }
    }
}
