using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers
{
    /// <summary>
    /// Manage the Console output of this proccess for child and parent processes
    /// </summary>
    public static class Console
    {
        #region PInvoke

        /// <summary>
        /// A Windows platform invoke, atach the console output of this process to the given process ID.
        ///
        /// WARNING: The process ID should have an console, otherwise this will fail. The Behavior doesn't match probably the pattern from the doumentation.
        /// </summary>
        /// <param name="dwProcessId">Process ID of the process you want to attach this process console, to print to that consoles. </param>
        /// <returns><c>true</c> uppon success, <c>false</c> oterwise</returns>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool AttachConsole(Int32 dwProcessId);

        /// <summary>
        /// Both overloads call the same native function; the enum overload lets callers pass
        /// SnapshotFlags.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateToolhelp32Snapshot(UInt32 dwFlags, UInt32 th32ProcessID);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateToolhelp32Snapshot(SnapshotFlags dwFlags, UInt32 th32ProcessID);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool Process32First([In]IntPtr hSnapshot,
                                                    ref PROCESSENTRY32 lppe);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool Process32Next([In]IntPtr hSnapshot,
                                                    ref PROCESSENTRY32 lppe);

        /// <summary>
        /// Process entry of a Toolhelp32 snapshot
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct PROCESSENTRY32
        {
            /// <summary>
            /// 260 characters is the fixed length of the native buffer that holds the executable
            /// name, and it sets the marshalled size of the struct.
            /// </summary>
            private const int MAX_PATH = 260;
            internal UInt32 dwSize;
            internal UInt32 cntUsage;
            internal UInt32 th32ProcessID;
            internal IntPtr th32DefaultHeapID;
            internal UInt32 th32ModuleID;
            internal UInt32 cntThreads;
            internal UInt32 th32ParentProcessID;
            internal Int32 pcPriClassBase;
            internal UInt32 dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            internal string szExeFile;
        }

        /// <summary>
        /// Flags for CreateToolhelp32Snapshot
        /// </summary>
        [Flags]
        private enum SnapshotFlags : uint
        {
            HeapList = 0x00000001,
            Process = 0x00000002,
            Thread = 0x00000004,
            Module = 0x00000008,
            Module32 = 0x00000010,
            Inherit = 0x80000000,
            /// <summary>
            /// All combines the four list flags and Module32, but not Inherit.
            /// </summary>
            All = 0x0000001F
        }

        #endregion PInvoke

        /// <summary>
        /// Attache the console output of this process to the parent process 
        /// Normally the parent process of this process is cmd.exe.
        /// This can be usefull if this process is started with all output redirectede, like used for the AutoUpdate in the Patch Install Panel 
        /// </summary>
        public static void ConnectToParentConsole()
        {
            // Get the parent process
            Process parentProcess;
            try
            {
                // A failure to find the parent is logged only; the code goes on with parentId -1.
                parentProcess = CurrentParentProcess;
            }
            catch (Exception e)
            {
                parentProcess = null;
                Log.Logger.Trace("Error: {0}", e.Message);
            }

            Int32 parentId;
            if (null != parentProcess)
            {
                parentId = parentProcess.Id;
                Log.Logger.Trace("ParentProcess.Id: {0}", parentId.ToString());
            }
            else
            {
                // With -1, AttachConsole attaches to the parent process's console, so this
                // fallback still targets the parent.
                parentId = -1;
            }

            Log.Logger.Trace("This process: {0}, PID: {1}.", System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName, System.Diagnostics.Process.GetCurrentProcess().Id);

            Int32 error = 0;
            bool success = true;
            try
            {
                // Win32 errors come through GetLastWin32Error, which is valid only because the
                // import sets SetLastError.
                if (!AttachConsole(parentId))
                {
                    error = Marshal.GetLastWin32Error();
                    success = false;
                    Log.Logger.Trace("Attempt to attach the console output to the parent process failed. Win32Error: {0}", error);
                }
                else
                {
                    Log.Logger.Trace("Console output attached successfully to process {0}.", parentId);
                }

            }
            catch (System.ComponentModel.Win32Exception wex)
            {
                Log.Logger.Trace("Attempt to attach the console output to the parent process failed. Win32Exception: {0}.", wex.Message);
                error = wex.NativeErrorCode;
                success = false;
            }
            catch (Exception ex)
            {
                Log.Logger.Trace("Attempt to attach the console output to the parent process failed. Exception: {0}.", ex.Message);
                success = false;
            }

            // error stays 0 when the call succeeded or threw a non-Win32 exception; those cases
            // fall to default and keep the success value already set.
            switch (error)
            {
                // 5: (ERROR_ACCESS_DENIED) The calling process is already attached to a console.
                case 5:
                    Log.Logger.Trace("Can't connect to parent console: the calling process is already attached to a console.");
                    success = false;
                break;

                // 6: (ERROR_INVALID_HANDLE) The specified process does not have a console.  
                case 6:
                    Log.Logger.Trace("Can't connect to parent console: the specified process {0} does not have a console.", parentId);
                    success = false;
                break;

                // 31: (ERROR_GEN_FAILURE) The specified process does not exist.
                case 31:
                    Log.Logger.Warn("Can't connect to parent console: the specified process {0} does not exist.", parentId);
                    success = false;
                break;

                default:
                    break;
            }

            if (success)
            {
                // The standard writers are created again after attaching. AutoFlush makes each
                // write show up at once in the parent's console, without waiting for a buffer to
                // fill.
                System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
                System.Console.SetError(new StreamWriter(System.Console.OpenStandardError()) { AutoFlush = true });
            }
            Log.Logger.Trace("Reset standard output done.");
        }

        #region helpers

        #region Process helpers

        /// <summary>
        /// Get the parent process of the current process.
        /// </summary>
        /// <value>The parent process, or Null</value>
        private static Process CurrentParentProcess
        {
            get
            {
                return Console.GetParentProcess(Process.GetCurrentProcess().Id);
            }
        }

        /// <summary>
        /// Get the parent process of a process with a given PID.
        /// </summary>
        /// <param name="pid">Process ID of the process</param>
        /// <returns>The parent process, or Null</returns>
        private static Process GetParentProcess(int pid)
        {
            Process parentProc = null;
            try
            {
                PROCESSENTRY32 pe32;
                pe32 = new PROCESSENTRY32();
                // dwSize has to hold the marshalled struct size before Process32First is called,
                // or the call fails.
                pe32.dwSize = (UInt32)Marshal.SizeOf(typeof(PROCESSENTRY32));

                // The snapshot handle is never closed here.
                IntPtr hSnapshot = CreateToolhelp32Snapshot(SnapshotFlags.Process, 0);

                if (Process32First(hSnapshot, ref pe32))
                {
                    do
                    {
                        if (pid == pe32.th32ProcessID)
                        {
                            // GetProcessById throws if the parent has exited or its ID is in use
                            // by another process; the outer catch wraps that.
                            parentProc = Process.GetProcessById((int)pe32.th32ParentProcessID);
                            break;
                        }
                    }
                    while (Process32Next(hSnapshot, ref pe32));
                }
                else
                {
                    throw new ApplicationException(string.Format("GetParentProcess: Failed with win32 error code {0}", Marshal.GetLastWin32Error()));
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown above, comes out as ApplicationException
                // with the cause as inner exception. If pid is not found, null is returned.
                throw new ApplicationException("Can't get the process.", ex);
            }

            return parentProc;
        }

        #endregion Process helpers

        #endregion helpers
    }
}
