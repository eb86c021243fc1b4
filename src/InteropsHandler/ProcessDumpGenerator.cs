/*
 * Writes a full-memory minidump of the current process to the file at path by passing the process
 * handle, its id and the new file's OS handle to MiniDumpWriteDump, and reports the outcome
 * through Notifier.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using RENBEMEX.Common;

namespace RENBEMEX.MIS.InteropsHandler
{
    /// <summary>
    /// Writes a dump of the running process through dbghelp's MiniDumpWriteDump.
    /// </summary>
    public class ProcessDumpGenerator
    {
        /// <summary>
        /// Used as the dump type: 2 is dbghelp's MiniDumpWithFullMemory flag, which puts the
        /// process's readable memory into the dump.
        /// </summary>
        private const int MiniDumpWithFullMemory = 2;

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read dbghelp's failure code after a false
        /// return.
        /// </summary>
        [DllImport("dbghelp", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, int processId, IntPtr hFile, int dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        /// <summary>
        /// Where dbghelp is absent or fails, the reason is logged and nothing is thrown.
        /// </summary>
        public static bool GenerateDumpFile(string path)
        {
            try
            {
                Process process = Process.GetCurrentProcess();
                // FileMode.Create truncates an existing file. The using block closes the file on
                // every path, including the false return. A bad path or a denied access throws
                // here and ends in the catch below.
                using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                {
                    if (MiniDumpWriteDump(process.Handle, process.Id, file.SafeFileHandle.DangerousGetHandle(), MiniDumpWithFullMemory, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero))
                    {
                        Notifier.Notify("Dump file created : " + path);
                        return true;
                    }
                    Notifier.Notify("Dump file not created : MiniDumpWriteDump error " + Marshal.GetLastWin32Error());
                }
            }
            catch (Exception ex)
            {
                Notifier.Notify("Dump file not created : " + ex.Message);
            }
            return false;
        }
    }
}
