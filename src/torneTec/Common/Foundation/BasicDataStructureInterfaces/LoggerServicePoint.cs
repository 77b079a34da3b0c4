/*
 * Forwards log messages at four severities, plus printing and clearing an error summary, to
 * delegates that the host assigns through properties. Every method does nothing while its delegate
 * is null, so logging can be called before any logger is wired up. Assigning null switches a
 * channel off again.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public static class LoggerServicePoint
    {
        private static VoidFunctor<string> s_LogTraceFunctor;

        public static VoidFunctor<string> LogTraceFunctor
        {
            get { return s_LogTraceFunctor; }
            set { s_LogTraceFunctor = value; }
        }

        /// <summary>
        /// Messages pass through unchanged; no level filtering or formatting happens in this class.
        /// </summary>
        public static void LogTrace(string s)
        {
            if (LogTraceFunctor != null)
                LogTraceFunctor(s);
        }

        private static VoidFunctor<string> s_LogInfoFunctor;

        public static VoidFunctor<string> LogInfoFunctor
        {
            get { return s_LogInfoFunctor; }
            set { s_LogInfoFunctor = value; }
        }

        public static void LogInfo(string s)
        {
            if (LogInfoFunctor != null)
                LogInfoFunctor(s);
        }

        private static VoidFunctor<string> s_LogWarningFunctor;

        public static VoidFunctor<string> LogWarningFunctor
        {
            get { return s_LogWarningFunctor; }
            set { s_LogWarningFunctor = value; }
        }

        public static void LogWarning(string s)
        {
            if (LogWarningFunctor != null)
                LogWarningFunctor(s);
        }

        private static VoidFunctor<string> s_LogErrorFunctor;

        public static VoidFunctor<string> LogErrorFunctor
        {
            get { return s_LogErrorFunctor; }
            set { s_LogErrorFunctor = value; }
        }

        public static void LogError(string s)
        {
            // Error messages are neither counted nor stored here, so anything the summary shows
            // must be recorded by the error delegate's own code.
            if (LogErrorFunctor != null)
                LogErrorFunctor(s);
        }

        /// <summary>
        /// The summary delegates take no arguments, and this class keeps no error state of its own;
        /// LogErrorSummary and ClearErrorSummary only invoke their delegates.
        /// </summary>
        private static VoidFunctor m_LogErrorSummaryFunctor;

        public static VoidFunctor LogErrorSummaryFunctor
        {
            get { return m_LogErrorSummaryFunctor; }
            set { m_LogErrorSummaryFunctor = value; }
        }

        public static void LogErrorSummary()
        {
            if (LogErrorSummaryFunctor != null)
                LogErrorSummaryFunctor();
        }

        private static VoidFunctor m_ClearErrorSummaryFunctor;

        public static VoidFunctor ClearErrorSummaryFunctor
        {
            get { return m_ClearErrorSummaryFunctor; }
            set { m_ClearErrorSummaryFunctor = value; }
        }

        public static void ClearErrorSummary()
        {
            if (ClearErrorSummaryFunctor != null)
                ClearErrorSummaryFunctor();
        }
    }
}
