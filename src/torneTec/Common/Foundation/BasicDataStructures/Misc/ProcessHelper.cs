/*
 * Runs an external command with standard output and standard error redirected, and collects both
 * asynchronously while it waits up to a timeout, killing the process if it runs over. The steerer
 * supplies the working directory and the timeout through queries, and it receives the trace and
 * error reports. The result is a triple of exit code, output text and error text.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc;

public static class ProcessHelper
{
    /// <summary>
    /// cmd is the executable and args is passed unchanged as the argument string; only a failed
    /// start throws, while a non-zero exit code is reported through steerer.Error and still
    /// returned.
    /// </summary>
    public static Triple<int, string, string> ExecuteCommand(ISteerer steerer, string cmd, string args)
    {
        var process = new System.Diagnostics.Process();
        process.StartInfo.CreateNoWindow = true;

        // The directory is applied only when the query yields an existing DirectoryInfo; otherwise
        // the process keeps its default working directory.
        var workingDirectory = steerer.Query("WorkingDirectory") as DirectoryInfo;
        if (workingDirectory != null && workingDirectory.Exists)
            process.StartInfo.WorkingDirectory = workingDirectory.FullName;

        process.StartInfo.RedirectStandardError = true;
        process.StartInfo.RedirectStandardOutput = true;
        // Stream redirection requires UseShellExecute to be false.
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.FileName = cmd;
        // info exists only for the trace message: cmd "make" with args "clean" gives "make clean",
        // and null or empty args leave just the command.
        var info = cmd;
        if (args != null && args != "")
            info += " " + args;

        process.StartInfo.Arguments = args;

        steerer.Trace("Executing", info, workingDirectory);

        try
        {
            // Start the process
            process.Start();
        }
        catch (Exception e)
        { 
            throw new Exception("Could not start command: '" + cmd + "'", e);
        }

        var sBOutput = new StringBuilder();
        process.OutputDataReceived += (sender, e) =>
        {
            // The handlers run on other threads, so each builder is locked; e.Data is null at end
            // of stream, which AppendLine adds as an empty line.
            lock (sBOutput)
            {
                sBOutput.AppendLine(e.Data);
            }
        };
        var sBError = new StringBuilder();
        process.ErrorDataReceived += (sender, e) =>
        {
            lock (sBError)
            {
                sBError.AppendLine(e.Data);
            }
        };
        // Use asynchronous read operations. This will prevent that the buffers will overrun. 
        // They can fill up for example when ‘make clean‘ creates a lot of output.
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();

        // The default is 120 minutes (7,200,000 ms); a "waitForProcessMilliseconds" query result
        // replaces it and must be a boxed int or the cast throws.
        var timeoutInMilliseconds = 1000 * 60 * 120;
        var _waitForProcessMilliseconds = steerer.Query("waitForProcessMilliseconds");
        if(_waitForProcessMilliseconds != null)
        {
            timeoutInMilliseconds = (int)(_waitForProcessMilliseconds);
        }
        // After a successful timed wait, the parameterless WaitForExit also waits for the
        // asynchronous readers to deliver the remaining output.
        if (process.WaitForExit(timeoutInMilliseconds)) process.WaitForExit();
        if(!process.HasExited)
        {
            steerer.Error("Terminating", process);
            process.Kill();
            // Allows up to 60 more seconds after Kill; if the process is still running, an error
            // is reported and the method carries on.
            process.WaitForExit(60000);
            if(!process.HasExited)
            {
                steerer.Error("Termination did not succeed", process);
            }
        }
        process.Refresh();
        var exitCode = process.ExitCode;
        Thread.Sleep(10);
        process.CancelOutputRead();
        process.CancelErrorRead();
        var sOutput = sBOutput.ToString();
        var sError = sBError.ToString();
        steerer.Query("logExecuteCommand", process, sOutput, sError);
        if (exitCode != 0)
        {
            steerer.Error("Command encountered a problem", process, sError, sOutput);
        }
        else
        {
            steerer.Trace("StandardOutput", sOutput);
            steerer.Trace("StandardError", sError);
        }

        process.Close();

        return new Triple<int, string, string>(exitCode, sOutput, sError);
    }
    
}
