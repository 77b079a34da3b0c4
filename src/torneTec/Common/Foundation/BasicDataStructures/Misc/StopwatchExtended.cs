/*
 * Measures one or more intervals, bracketed by Start and Stop, that must strictly alternate.
 * Wall-clock time accumulates in a Stopwatch that resumes on each Start. Process user and
 * privileged CPU time are summed as per-interval differences, and virtual memory and peak virtual
 * memory keep the largest per-interval growth. The static WriteInformation overloads report all of
 * this through three callbacks, with front ends for XML, text and appending to a file. A static
 * file functor lets callers report without naming a file.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Xml;
using System.IO;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    public class StopwatchExtended
    {
        /// <summary>
        /// Shared by all instances; while it is null, WriteInformationDefault writes nothing.
        /// </summary>
        private static Functor<FileInfo> s_DefaultFileFunctor;
        /// <summary>
        /// The callback order is fixed: the start callback once with the identifier, then the value
        /// callback for nine named values, then the end callback with the identifier and the object
        /// the start callback returned.
        /// </summary>
        public static void WriteInformation(StopwatchExtended sW, Functor<Object, Object> startInfoFunctor, VoidFunctor<Object, Object> endInfoFunctor, 
            VoidFunctor<String,Object> valueFunctor)
        {
            Object info = startInfoFunctor(sW.Identifier);
            valueFunctor("NumberOfMeasurements", sW.NumberOfMeasurements);
            valueFunctor("ElapsedTicks", sW.ElapsedTicks);
            valueFunctor("ElapsedRealTime", sW.Elapsed);
            valueFunctor("ElapsedUserTime", sW.ElapsedUserTime);
            valueFunctor("ElapsedPriviledgedTime", sW.ElapsedPriviledgedTime);
            valueFunctor("MaxVirtualMemoryChange", sW.MaxVirtualMemorySizeChange);
            valueFunctor("MaxPeakVirtualMemoryChange", sW.MaxPeakVirtualMemorySizeChange);
            // Both timestamps still hold default(DateTime) if no interval has started or stopped.
            valueFunctor("FirstStartTime", sW.firstStart);
            valueFunctor("LastEndTime", sW.lastStop);
            endInfoFunctor(sW.Identifier, info);
        }
        /// <summary>
        /// Writes one element with every value as an attribute; the start callback returns null
        /// because no state is needed.
        /// </summary>
        public static void WriteInformation(XmlWriter writer, StopwatchExtended sW)
        {
            WriteInformation(sW, delegate(Object identifier)
            {
                writer.WriteStartElement("StopwachExtended");
                writer.WriteAttributeString("Name", identifier.ToString());
                return null;
            }, delegate(Object identifier, Object info)
            {
                writer.WriteEndElement();
            }, 
            delegate(String name, Object value) 
            {
                writer.WriteAttributeString(name, value.ToString());
            });
        }
        /// <summary>
        /// Writes a header line with the identifier, one "name: value" line per value, then a
        /// closing rule.
        /// </summary>
        public static void WriteInformation(TextWriter writer, StopwatchExtended sW)
        {
            WriteInformation(sW, delegate(Object identifier)
            {
                writer.Write("==== StopwatchExtended: ");
                writer.WriteLine(identifier);
                return null;
            }, delegate(Object identifier, Object info)
            {
                writer.WriteLine("=======");
            },
            delegate(String name, Object value)
            {
                writer.Write(name);
                writer.Write(": ");
                writer.WriteLine(value);
            });
        }
        public static void WriteInformation(FileInfo fI, StopwatchExtended sW)
        {
            // AppendText adds to the end of an existing file, or creates the file if it is
            // missing, so repeated reports accumulate.
            StreamWriter sWriter =  fI.AppendText();
            WriteInformation(sWriter, sW);
            sWriter.Close();
        }
        public static void SetDefaultFileFunctor(Functor<FileInfo> f)
        {
            s_DefaultFileFunctor = f;
        }
        /// <summary>
        /// A missing functor, or a functor that returns null, makes this a silent no-op.
        /// </summary>
        public static void WriteInformationDefault(StopwatchExtended sW)
        {
            Functor<FileInfo> ff = s_DefaultFileFunctor;
            if (ff == null) { return; }
            FileInfo fI = ff();
            if (fI == null) { return; }
            WriteInformation(fI, sW);
        }


        private object identifier;
        private Process process;
        private Stopwatch stopwatch;

        private DateTime firstStart;
        private DateTime lastStop;

        private TimeSpan userTime;
        private TimeSpan startUserTime;
        private TimeSpan priviledgedTime;
        private TimeSpan startPriviledgedTime;

        private long peakVirtualMemorySizeChange;
        private long startPeakVirtualMemorySize;

        private long virtualMemorySizeChange;
        private long startVirtualMemorySize;

        private int numberOfMeasurements;

        private bool isMeasuring;

        public StopwatchExtended(Object Identifier)
        {
            if (Identifier == null) { Identifier = "Unnamed"; }
            identifier = Identifier;

            process = System.Diagnostics.Process.GetCurrentProcess();
            stopwatch = new System.Diagnostics.Stopwatch();

            userTime = new TimeSpan(0);
            startUserTime = new TimeSpan();
            priviledgedTime = new TimeSpan(0);
            startPriviledgedTime = new TimeSpan();

            // Int64.MinValue is a sentinel, so the first Stop's Math.Max takes the real
            // difference. Until a Stop happens, this sentinel is what gets reported.
            peakVirtualMemorySizeChange = Int64.MinValue;
            startPeakVirtualMemorySize = 0;

            virtualMemorySizeChange = Int64.MinValue;
            startVirtualMemorySize = 0;

            numberOfMeasurements = 0;

            isMeasuring = false;
        }

        public void Start()
        {
            if (isMeasuring)
            {
                throw new Exception("Measuring time already started");
            }

            // firstStart is recorded only for the first interval; later Starts do not move it.
            if (numberOfMeasurements == 0)
            {
                firstStart = System.DateTime.Now;
            }

            // Counted at Start, so an interval still in progress is included in the count.
            ++numberOfMeasurements;

            // Baselines are taken immediately before the stopwatch starts so the sampling cost of
            // the counters is kept out of the interval. Refresh drops the process's cached values.
            process.Refresh();
            startPeakVirtualMemorySize = process.PeakVirtualMemorySize64;
            startVirtualMemorySize = process.VirtualMemorySize64;

            // These are process-wide counters, so CPU used by other threads during the interval is
            // included.
            startUserTime = process.UserProcessorTime;
            startPriviledgedTime = process.PrivilegedProcessorTime;

            isMeasuring = true;
            stopwatch.Start();
        }

        public void Stop()
        {
            // The stopwatch is stopped first, so the counter sampling below is not timed.
            stopwatch.Stop();
            lastStop = System.DateTime.Now;

            process.Refresh();
            TimeSpan currentUser = process.UserProcessorTime;
            TimeSpan currentPriviledged = process.PrivilegedProcessorTime;

            // Example: user time of 2.0 s at Start and 2.5 s at Stop adds 0.5 s, on top of earlier
            // intervals.
            userTime += currentUser - startUserTime;
            priviledgedTime += currentPriviledged - startPriviledgedTime;

            long currentPeakVirtual = process.PeakVirtualMemorySize64;
            long currentVirtual = process.VirtualMemorySize64;

            // Keeps the largest growth seen across intervals. Example: 100→130 MB gives 30, a
            // later 120→125 gives 5, and 30 stays. The result is negative if memory shrank in
            // every interval.
            peakVirtualMemorySizeChange = Math.Max(peakVirtualMemorySizeChange, currentPeakVirtual - startPeakVirtualMemorySize);
            virtualMemorySizeChange = Math.Max(virtualMemorySizeChange, currentVirtual - startVirtualMemorySize);

            if (!isMeasuring) { throw new Exception("Currently not measuring"); }
            isMeasuring = false;
        }

        /// <summary>
        /// If f throws, Stop is not reached and the instance stays in the measuring state.
        /// </summary>
        public void Measure(VoidFunctor f)
        {
            Start();
            f();
            Stop();
        }

        public Object Identifier { get { return identifier; } }
        public int NumberOfMeasurements { get { return numberOfMeasurements; } }

        /// <summary>
        /// These are Stopwatch ticks, based on Stopwatch.Frequency, not TimeSpan ticks, summed over
        /// all intervals.
        /// </summary>
        public long ElapsedTicks { get { return stopwatch.ElapsedTicks; } }

        public TimeSpan Elapsed { get { return stopwatch.Elapsed; } }
        public TimeSpan ElapsedUserTime { get { return userTime; } }
        public TimeSpan ElapsedPriviledgedTime { get { return priviledgedTime; } }

        public long MaxPeakVirtualMemorySizeChange { get { return peakVirtualMemorySizeChange; } }
        public long MaxVirtualMemorySizeChange { get { return virtualMemorySizeChange; } }

        /// <summary>
        /// Produces text such as "StopwatchExtended(Unnamed, 00:00:01.5000000, 3)".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sB = new StringBuilder();
            sB.Append("StopwatchExtended(");
            sB.Append(Identifier);
            sB.Append(", ");
            sB.Append(Elapsed);
            sB.Append(", ");
            sB.Append(NumberOfMeasurements);
            sB.Append(")");
            
            return sB.ToString();
        }
    }
}
