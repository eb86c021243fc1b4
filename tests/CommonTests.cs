/*
 * Checks shared configuration and utility code. Reading the shipped Config.xml fills the object
 * and sets the static AppConfig instance and startup mode. A Constants save-and-load round trip
 * keeps edited values but drops the product version. Notifier and ExceptionMgr.Publish each raise
 * one Notification event. Each listed form gets an icon when it is built. The config and constants
 * tests read files from a MISDlls folder under the current directory, so those files must sit
 * beside the test run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RENBEMEX.Common;
using RENBEMEX.ODIN.MISServer.Left;
using Xunit;

namespace RENBEMEX.MIS.UI.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ReadXMLReadsTheShippedConfigAndSetsTheStatics()
        {
            AppConfig config = new AppConfig();
            // ReadXML also replaces AppConfig.Instance and ApplicationStartupMode, as the asserts
            // below show, so anything reading those statics afterwards sees this config.
            config.ReadXML(Path.Combine(Environment.CurrentDirectory, "MISDlls", "Config.xml"));

            Assert.Equal(StartUpMode.MIS, config.Mode);
            Assert.Same(config, AppConfig.Instance);
            Assert.Equal(StartUpMode.MIS, AppConfig.ApplicationStartupMode);
            Assert.Equal(".\\private$\\misfeed", config.ReceiverConfig.MSMQConfiguration.Path);
            Assert.Equal(7100, ((TCPConfig)config.ReceiverConfig.OMSConfiguration).Port);
            Assert.Equal(FeedHandlerType.MIS__TCPIPUDPDistributor, config.DistributionConfig.DistributorType);
            Assert.Equal("127.0.0.1", config.DistributionConfig.TCPIPToNotifyOMS);
            // Assert.Single fails unless the list holds exactly one profile, and it returns that
            // profile for the cast.
            UDPConnectionProfile profile = (UDPConnectionProfile)Assert.Single(config.DistributionConfig.UDPConnectionProfileList);
            Assert.Equal(7200, profile.RemotePort);
            Assert.Contains(1, profile.SegmentId);
        }
    
        [Fact]
        public void ConstantsSaveWritesEveryConstantBackButNotTheReceivedVersion()
        {
            // A GUID file name in the temp folder keeps runs from sharing a file, and the finally
            // block deletes it even when an assert fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            Constants constants = Constants.Load(Path.Combine(Environment.CurrentDirectory, "MISDlls", "Constants.xml"));
            constants.MIS_PASSWORD_PROTECTION = true;
            constants.MIS_PASSWORD = "secret";
            constants.SEND_RESPONSE_DATA_TCP = 3;
            // The version is set to a non-empty value so that reading back an empty string proves
            // Save leaves it out, rather than merely keeping an empty default.
            constants.ProductVersion = "1.2.3";
            try
            {
                constants.Save(path);
                Constants read = Constants.Load(path);
                Assert.True(read.MIS_PASSWORD_PROTECTION);
                Assert.Equal("secret", read.MIS_PASSWORD);
                Assert.Equal(3, read.SEND_RESPONSE_DATA_TCP);
                Assert.Equal(constants.Enable_Mini_Touchline, read.Enable_Mini_Touchline);
                Assert.Equal(constants.StepBroadcastIndexList.Length, read.StepBroadcastIndexList.Length);
                Assert.Equal(constants.StepBroadcastIndexList[0].StepCount, read.StepBroadcastIndexList[0].StepCount);
                Assert.Equal("", read.ProductVersion);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void NotificationsAndPublishedExceptionsAreRaisedOneLineEach()
        {
            System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
            NotificationEventHandler handler = delegate(object sender, NotificationEventArgs e) { messages.Add(e.Message); };
            // Notification is a static event, so the handler is removed in finally; left attached,
            // it would keep collecting messages raised by other tests.
            Notifier.Notification += handler;
            try
            {
                Notifier.Notify("first");
                ExceptionMgr.Publish(new InvalidOperationException("second"));
            }
            finally
            {
                Notifier.Notification -= handler;
            }
            Assert.Equal(2, messages.Count);
            // Only the endings are compared: each message has a leading part before a space and
            // ends with a newline, and the published exception appears as its type name, a colon
            // and its message.
            Assert.EndsWith(" first" + Environment.NewLine, messages[0]);
            Assert.EndsWith(" InvalidOperationException : second" + Environment.NewLine, messages[1]);
        }

        [Fact]
        public void EveryFormWithResourcesOpens()
        {
            AppConfig config = new AppConfig();
            config.ReadXML(Path.Combine(Environment.CurrentDirectory, "MISDlls", "Config.xml"));
            // The distributor type is switched to NonUses before the server is built; the forms
            // below only need the server object and its Store.
            config.DistributionConfig.DistributorType = FeedHandlerType.NonUses;
            MISServer server = new MISServer(config);
            // FormConnections gets null for both arguments, so this also checks that its
            // constructor accepts them.
            Form[] forms = { new FormMISUI(), new FormConfiguration(config), new FormStatistics(server), new FormStoreContents(server.Store), new FormConnections(null, null) };
            foreach (Form form in forms)
            {
                Assert.NotNull(form.Icon);
                form.Dispose();
            }
        }
    }
}
