/*
 * Launches helper executables minimized and finds or kills running processes by name. Every
 * failure becomes a false return or is ignored. Each of the two launch methods reconfigures and
 * starts its own static Process instance, which all callers share. Each also builds its working
 * directory from the current directory at the time of the call, so changing the process's current
 * directory changes where the helpers run.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
namespace RENBEMEX.MIS.UI
{
    public class ExecuteApplication
    {
        /// <summary>
        /// This static instance is reused by every ExecuteApp call, and its StartInfo is
        /// overwritten each time before Start.
        /// </summary>
        static  Process MarketToday = new Process();
        static Process IPCMemApp = new Process();
        public static bool bAppExeExists(string sAppExeName)
        {
            // File.Exists returns false for null, empty or unreachable paths, so those also report
            // the executable as missing.
            if (File.Exists(sAppExeName) == true)
            {
                return true;
            }
            return false;
        }
        public static bool ExecuteApp(string sAppExeName)
        {
            try
            {
                MarketToday.StartInfo.FileName     = sAppExeName;
                MarketToday.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory + "\\MISDlls\\\\MarketToday";
                MarketToday.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                MarketToday.Start();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public static bool ExecuteIPCApp(string sAppExeName)
        {
            try
            {
                IPCMemApp.StartInfo.FileName = sAppExeName;
                IPCMemApp.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory + "\\MISDlls\\\\ReservedFeedHandler";
                IPCMemApp.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                IPCMemApp.Start();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public static void KillOtherApp(string sProcessName)
        {
            try
            {
                // GetProcessesByName matches the name without the ".exe" extension. Every match is
                // killed, and any exception ends the loop and is dropped.
                Process[] processes = Process.GetProcessesByName(sProcessName);
                foreach (Process process in processes)
                {
                    process.Kill();
                }
            }
            catch (Exception ex)
            {
            }
        }
        public static bool IsAppRunning(string sProcessName)
        {
            try
            {
                // Returns true as soon as one process with this name is found; any error reads as
                // not running.
                Process[] processes = Process.GetProcessesByName(sProcessName);
                foreach (Process process in processes)
                {
                    if (process.ProcessName == sProcessName)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
