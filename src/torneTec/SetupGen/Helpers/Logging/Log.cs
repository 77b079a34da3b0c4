using System;
using System.Text;
using NLog;


namespace torneTec.SetupGen.Helpers.Logging
{
    /// <summary>
    /// A wrapper to hide NLog. Forces NLog Framework to refresh its configuration when a logger is called.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Index of loggers.
        /// </summary>
        private static int s_logNr = 0;

        /// <summary>
        /// Builds the full stack trace for all inner exceptions.
        /// </summary>
        /// <param name="exception">Exception to build the stack tace for.</param>
        /// <returns>Full stacktrace including the messages of all nested exceptions.</returns>
        public static string FullStackTrace(this Exception exception)
        {
            // Each nested exception's message is prefixed by two more spaces than its outer one,
            // so the nesting depth shows in the output.
            var indent = String.Empty;
            var fullStackTrace = new StringBuilder();

            // A null exception yields an empty string rather than an error.
            while (!ReferenceEquals(exception, null))
            {
                fullStackTrace.AppendFormat("{0}{1}{2}{3}", indent, exception.Message, System.Environment.NewLine, exception.StackTrace);
                indent += "  ";
                exception = exception.InnerException;
            }

            return fullStackTrace.ToString();
        }

        /// <summary>
        /// All Loggers created da static constructor in static field Log.
        /// Use Log of your custom exceptions.
        /// </summary>
        public static ILogger Logger = LogManager.GetLogger(String.Format("LoggerInstance-{0}", s_logNr++));
    }
}
