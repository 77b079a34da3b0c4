/*
 * Runs external executables to completion, collecting their standard output and error, and starts
 * or stops Windows services by name. ExecuteCommandEx sets up a Process with redirected streams,
 * starts it, begins asynchronous line reads into two string builders, blocks until exit and
 * returns the exit code, or -1 when anything throws. StopServices returns only the names it
 * actually brought to Stopped, a list of the same type StartServices takes; StartServices returns
 * at once on null. Each service is handled on its own with a five second wait, and service
 * failures are logged, never thrown.
 */
using torneTec.SetupGen.Helpers.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;

namespace torneTec.SetupGen.Helpers
{

    /// <summary>
    /// Wrapper around Execute.
    /// </summary>
    public static class Execute
    {
        /// <summary>
        /// Same as ExecuteCommandEx with hidden false, so the child's window style and window
        /// creation are left at their defaults.
        /// </summary>
        public static int ExecuteCommand(FileInfo execFile, string cmdlineParameters, out string output)
        {
            return ExecuteCommandEx(execFile, cmdlineParameters, false, out output);
        }

        /// <summary>
        /// Execute a command line file with command line parameters.
        /// </summary>
        /// <param name="execFile">command line file to be executed.</param>
        /// <param name="cmdlineParameters">command line parameters.</param>
        /// <param name="hidden">if true, hide the child process console</param>
        /// <returns>execution result.</returns>
        public static int ExecuteCommandEx(FileInfo execFile, string cmdlineParameters, bool hidden, out string output)
        {
            // execFile is dereferenced here, before the try block, so a null execFile throws
            // NullReferenceException to the caller instead of giving -1.
            Log.Logger.Trace("Running executable \"{0}\" with parameters \"{1}\".", execFile.FullName, cmdlineParameters);
            StringBuilder collectedOutput = new StringBuilder();
            StringBuilder collectedErrorOutput = new StringBuilder();
            Process proc = null;
            int result;

            try
            {
                proc = new Process();
                proc.StartInfo.FileName = execFile.FullName;
                proc.StartInfo.Arguments = cmdlineParameters;
                proc.StartInfo.WorkingDirectory = execFile.DirectoryName;
                // UseShellExecute must be false for the two Redirect settings below; with true,
                // Start throws InvalidOperationException, which ends in the catch with result -1.
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.EnableRaisingEvents = true;

                if (hidden)
                {
                    proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    proc.StartInfo.CreateNoWindow = true;
                }

                // Handlers run as lines arrive; empty lines and the final null that marks end of
                // stream are skipped, so blank lines of the child's output are dropped and each
                // kept line gets Environment.NewLine appended.
                proc.OutputDataReceived += new DataReceivedEventHandler(
                        delegate (object ob, DataReceivedEventArgs args)
                        {
                            if (!String.IsNullOrEmpty(args.Data))
                            {
                                collectedOutput.Append(args.Data + Environment.NewLine);
                            }
                        }
                    );

                proc.ErrorDataReceived += new DataReceivedEventHandler(
                        delegate (object ob, DataReceivedEventArgs args)
                        {
                            if (!String.IsNullOrEmpty(args.Data))
                            {
                                collectedErrorOutput.Append(args.Data + Environment.NewLine);
                            }
                        }
                    );

                proc.Start();
                // The reads start after Start and before WaitForExit; reading both pipes
                // asynchronously keeps the child from blocking on a full pipe while this thread
                // waits.
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();

                // The parameterless WaitForExit also waits for the redirected streams to reach end
                // of stream, so both builders are complete when logged below.
                proc.WaitForExit();
                // For example exit code 2 is logged as "2 (0x00000002)"; a negative code prints in
                // hex as its two's complement.
                result = proc.ExitCode;
                Log.Logger.Trace("Command returned the error code {0} (0x{0:x8})", result);

                if (0 < collectedOutput.Length)
                {
                    Log.Logger.Trace("The command returned the following standard output:");
                    Log.Logger.Trace("--------------------------------------");
                    Log.Logger.Trace(collectedOutput);
                    Log.Logger.Trace("--------------------------------------");
                }

                if (0 < collectedErrorOutput.Length)
                {
                    Log.Logger.Trace("The command returned the following error output:");
                    Log.Logger.Trace("--------------------------------------");
                    Log.Logger.Trace(collectedErrorOutput);
                    Log.Logger.Trace("--------------------------------------");
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Error("Error executing command \"{0}\" with parameters \"{1}\", exception: \"{2}\"", execFile, cmdlineParameters, ex.Message);
                if (0 < collectedOutput.Length || 0 < collectedErrorOutput.Length)
                {
                    Log.Logger.Error("The console output of the command until the error was:");
                    if (0 < collectedOutput.Length)
                    {
                        Log.Logger.Error("Standard output:");
                        Log.Logger.Error("--------------------------------------");
                        Log.Logger.Error(collectedOutput);
                        Log.Logger.Error("--------------------------------------");
                    }

                    if (0 < collectedErrorOutput.Length)
                    {
                        Log.Logger.Error("Error output:");
                        Log.Logger.Error("--------------------------------------");
                        Log.Logger.Error(collectedErrorOutput);
                        Log.Logger.Error("--------------------------------------");
                    }
                }
                Log.Logger.Error("Stack trace: {0}", Log.FullStackTrace(ex));
                // A child that itself exits with -1 returns the same value, so the return value
                // alone does not tell a failed launch from that exit code.
                result = -1;
            }
            finally
            {
                if (null != proc)
                {
                    // Close frees the resources of the Process object; it does not end a child
                    // that is still running.
                    proc.Close();
                }
            }
            // output is set even after an exception, holding what arrived before the failure;
            // error text follows a separator, e.g. "ok\r\n---- error output ----\nbad\r\n".
            output = collectedOutput.ToString();
            if (0 < collectedErrorOutput.Length)
            {
                output += "---- error output ----\n"+collectedErrorOutput;
            }
            return result;
        }

        /// <summary>
        /// Stop a list of services
        /// </summary>
        /// <param name="servicesToStop">a list of services to stop</param>
        /// <returns>the list of services that were stopped</returns>
        public static List<string> StopServices(List<string> servicesToStop)
        {
            // Five seconds per service; when the wait runs out WaitForStatus throws a timeout
            // exception, which the catch logs, so that service is not added to the result.
            TimeSpan to = TimeSpan.FromMilliseconds(5000);
            List<string> stoppedServices = new List<string>();

            // A null list throws NullReferenceException here, unlike StartServices, which returns
            // on null.
            foreach(string service in servicesToStop)
            {
                try
                {
                    ServiceController sc = new ServiceController(service);
                    // Only services in Running state are stopped; stopped, paused or pending
                    // services are skipped and left out of the result, and an unknown name throws
                    // at Status and is logged.
                    if (ServiceControllerStatus.Running == sc.Status)
                    {
                        sc.Stop();
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, to);
                        if (ServiceControllerStatus.Stopped != sc.Status)
                        {
                            Log.Logger.Error("Could not stop service \"{0}\".", service);
                        }
                        else
                        {
                            stoppedServices.Add(service);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Logger.Error("Got exception stopping the service \"{0}\". Exception: \"{1}\".", service, e.Message);
                    Log.Logger.Error("Stack trace: {0}", Log.FullStackTrace(e));
                }
            }
            return stoppedServices;
        }

        /// <summary>
        /// Start the given Services from a list of services. skip the start if the List is null
        /// </summary>
        /// <param name="servicesToStart">a list of services to start</param>
        public static void StartServices(List<string> servicesToStart)
        {
            // A null list means there is nothing to restart, e.g. when no service was stopped
            // before.
            if (null == servicesToStart) { return; }

            TimeSpan to = TimeSpan.FromMilliseconds(5000);

            foreach (string service in servicesToStart)
            {
                try
                {
                    ServiceController sc = new ServiceController(service);
                    // Only services in Stopped state are started; nothing is returned, so a
                    // service that fails to start shows only in the log.
                    if (ServiceControllerStatus.Stopped == sc.Status)
                    {
                        sc.Start();
                        sc.WaitForStatus(ServiceControllerStatus.Running, to);
                        if (ServiceControllerStatus.Running != sc.Status)
                        {
                            Log.Logger.Error("Could not start service \"{0}\".", service);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Logger.Error("Got exception starting the service \"{0}\". Exception: \"{1}\".", service, e.Message);
                    Log.Logger.Error("Stack trace: {0}", Log.FullStackTrace(e));
                }
            }
        }
    }
}
