using System;
using System.Threading;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers.Threads
{
    /// <summary>
    /// Class for calling a method with a timout, for example for Msi operations.
    /// </summary>
    public static class Timeout
    {
        /// <summary>
        /// Calls an Action object, which is delegated for example an Msi method by lambda expression, amd will 
        /// cancle the method call by force after a given timeout.
        /// </summary>
        /// <param name="action">Delegated Action object (for example Msi method by lambda expression)</param>
        /// <param name="timeoutMilliseconds">The timeout in milliseconds</param>
        /// <exception cref="System.TimeoutException">Thrown when a timeput in the method occurs.</exception>
        public static void CallWithTimeout(Action action, int timeoutMilliseconds)
        {
            Thread threadToKill = null;
            object syncRoot = new object();
            bool timedOut = false;
            Action wrappedAction = () =>
            {
                // The worker thread stores itself here so the timeout branch can abort it.
                lock (syncRoot)
                {
                    if (timedOut)
                    {
                        return;
                    }
                    threadToKill = Thread.CurrentThread;
                }
                action();
            };

            // BeginInvoke runs the wrapper on a thread-pool thread.
            IAsyncResult result = wrappedAction.BeginInvoke(null, null);
            if (result.AsyncWaitHandle.WaitOne(timeoutMilliseconds))
            {
                // EndInvoke rethrows any exception the action threw, on the calling thread.
                wrappedAction.EndInvoke(result);
            }
            else
            {
                // Integer division: 2500 ms is logged as 2 seconds.
                var sec = timeoutMilliseconds / 1000;
                Log.Logger.Trace("Timed out after {0} milliseconds ({1} seconds).", timeoutMilliseconds.ToString(), sec.ToString());
                // threadToKill stays null if the wrapper has not started running when the wait
                // times out; the wrapper then skips the action.
                lock (syncRoot)
                {
                    timedOut = true;
                    if (threadToKill != null)
                    {
                        threadToKill.Abort();
                    }
                }
                throw new TimeoutException();
            }
        }
    }
}
