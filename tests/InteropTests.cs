/*
 * Checks two native helpers on the real machine. ProcessDumpGenerator writes a dump file to a temp
 * path. ExecuteApplication checks that a helper executable shipped under MISDlls exists, starts
 * it, finds it by process name and kills it.
 */
using System;
using System.IO;
using RENBEMEX.MIS.InteropsHandler;
using Xunit;

namespace RENBEMEX.MIS.UI.Tests
{
    public class InteropTests
    {
        [Fact]
        public void DumpFileIsWrittenThroughDbghelp()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dmp");
            try
            {
                Assert.True(ProcessDumpGenerator.GenerateDumpFile(path));
                Assert.Contains("Pid:", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void HelperIsStartedFoundAndKilledByName()
        {
            string exe = Environment.CurrentDirectory + @"\MISDlls\MarketToday\MarketToday.UI.exe";
            Assert.True(ExecuteApplication.bAppExeExists(exe));
            Assert.True(ExecuteApplication.ExecuteApp(exe));
            // Starting and killing take effect after the calls return, so each state is polled
            // rather than asserted at once.
            Assert.True(TestSupport.WaitFor(() => ExecuteApplication.IsAppRunning("MarketToday.UI")));
            ExecuteApplication.KillOtherApp("MarketToday.UI");
            Assert.True(TestSupport.WaitFor(() => !ExecuteApplication.IsAppRunning("MarketToday.UI")));
        }
    }
}
