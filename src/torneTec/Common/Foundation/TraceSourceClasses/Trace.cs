using System;
using System.Diagnostics;

namespace torneTec.Common.Foundation.TraceSourceClasses
{
    /// <summary>
    /// A named trace source of one part of the library; its level is set in the application's
    /// configuration (system.diagnostics/sources) under that name.
    /// </summary>
    public class TraceClass
    {
        private readonly TraceSource m_Source;

        public TraceClass(string name)
        {
            m_Source = new TraceSource(name, SourceLevels.Off);
        }

        public TraceSource Source
        {
            get { return m_Source; }
        }
    }

    /// <summary>
    /// Tracing of the current thread: OverrideOrUpdateTraceSourceLevel selects the trace class
    /// whose source and level the following messages use.
    /// </summary>
    public static class Trace
    {
        [ThreadStatic]
        private static TraceSource s_Current;

        public static void OverrideOrUpdateTraceSourceLevel(TraceClass traceClass)
        {
            s_Current = traceClass == null ? null : traceClass.Source;
        }

        /// <summary>
        /// Writes a verbose (fine or finest) message when the current source lets it through.
        /// </summary>
        public static void FinerOrFinest(string format, params object[] args)
        {
            TraceSource source = s_Current;
            if (source != null && source.Switch.ShouldTrace(TraceEventType.Verbose))
                source.TraceEvent(TraceEventType.Verbose, 0, format, args);
        }
    }
}
