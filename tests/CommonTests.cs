using System;
using System.IO;
using RENBEMEX.Common;
using Xunit;

namespace RENBEMEX.MIS.UI.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ReadXMLReadsTheShippedConfigAndSetsTheStatics()
        {
            AppConfig config = new AppConfig();
            config.ReadXML(Path.Combine(Environment.CurrentDirectory, "MISDlls", "Config.xml"));

            Assert.Equal(StartUpMode.MIS, config.Mode);
            Assert.Same(config, AppConfig.Instance);
            Assert.Equal(StartUpMode.MIS, AppConfig.ApplicationStartupMode);
            Assert.Equal(".\\private$\\misfeed", config.ReceiverConfig.MSMQConfiguration.Path);
            Assert.Equal(7100, ((TCPConfig)config.ReceiverConfig.OMSConfiguration).Port);
            Assert.Equal(FeedHandlerType.MIS__TCPIPUDPDistributor, config.DistributionConfig.DistributorType);
            Assert.Equal("127.0.0.1", config.DistributionConfig.TCPIPToNotifyOMS);
            UDPConnectionProfile profile = (UDPConnectionProfile)Assert.Single(config.DistributionConfig.UDPConnectionProfileList);
            Assert.Equal(7200, profile.RemotePort);
            Assert.Contains(1, profile.SegmentId);
        }
    }
}
