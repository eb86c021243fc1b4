using System;
using System.IO;
using System.Linq;
using System.Messaging;
using System.Net;
using System.Net.Sockets;
using System.Text;
using RENBEMEX.Common;
using RENBEMEX.ODIN.MISServer.Left;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;
using RENBEMEX.ODIN.MISServer.Left.Storage;
using Xunit;

namespace RENBEMEX.MIS.UI.Tests
{
    public class ServerTests
    {
        private static AppConfig Config(StartUpMode mode)
        {
            AppConfig config = new AppConfig();
            config.Mode = mode;
            config.ID = 7;
            config.DistributionConfig = TestSupport.Distribution(FeedHandlerType.SBS_TCPIPDistributor, TestSupport.FreePort(), 0);
            return config;
        }

        [Fact]
        public void MISModeReceivesFromMSMQIntoStoreAndCountersAndNotifiesTheOMS()
        {
            AppConfig config = Config(StartUpMode.MIS);
            // Each run gets its own queue path, so messages left in a queue by an earlier run
            // cannot be received.
            config.ReceiverConfig.MSMQConfiguration.Path = ".\\private$\\mistest" + Guid.NewGuid().ToString("N");
            TcpListener oms = new TcpListener(IPAddress.Loopback, 0);
            oms.Start();
            ((TCPConfig)config.ReceiverConfig.OMSConfiguration).IPAddress = "127.0.0.1";
            ((TCPConfig)config.ReceiverConfig.OMSConfiguration).Port = ((IPEndPoint)oms.LocalEndpoint).Port;
            config.DistributionConfig.TCPIPToNotifyOMS = "127.0.0.1";
            // Both ports are equal here, so the expected notice line uses TCPLocalPort.
            config.DistributionConfig.TCPPortToNotifyOMS = config.DistributionConfig.TCPLocalPort;
            MISServer server = new MISServer(config);
            server.Start();
            try
            {
                // AcceptTcpClient blocks until the server connects, so this also waits for the OMS
                // notice to be sent; the notice is a single "address:port" line.
                using (TcpClient notice = oms.AcceptTcpClient())
                    Assert.Equal("127.0.0.1:" + config.DistributionConfig.TCPLocalPort, new StreamReader(notice.GetStream()).ReadLine());

                MessageQueue.Create(config.ReceiverConfig.MSMQConfiguration.Path);
                using (MessageQueue queue = new MessageQueue(config.ReceiverConfig.MSMQConfiguration.Path))
                {
                    // The packets travel as byte arrays through BinaryMessageFormatter.
                    queue.Formatter = new BinaryMessageFormatter();
                    queue.Send(TestSupport.Packet(MISPacket.MBOMBP, (int)MarketSegmentIds._NSE_EQ, 101, 5, "bid ask").ToBytes());
                    // A Version packet sets ProductVersion and ProductVersionReceived, as checked
                    // below. The finally block resets only the flag, not the version string.
                    queue.Send(TestSupport.Packet(MISPacket.Version, 0, 0, 6, "9.9.1").ToBytes());
                }

                // PacketsRecd counts both packets, but only the MBOMBP one adds to the NSE EQ and
                // MBOMBP counters.
                Assert.True(TestSupport.WaitFor(() => server.Store.PacketsRecd == 2, 10000));
                Assert.Equal(1, server.Store.Packets.CountNSEEQ);
                Assert.Equal(1, server.Store.Packets.MBOBMP);
                StoreItem item = server.Store.GetStore("MBOMBPStore").GetAllData()[0];
                Assert.Equal("1:101", item.Key);
                // Stored data keeps the header, so the payload begins at offset HeaderLength.
                Assert.Equal("bid ask", Encoding.ASCII.GetString(item.GetData(), MISPacket.HeaderLength, 7));
                Assert.Equal("9.9.1", Constants.ConstantsObj.ProductVersion);
                Assert.True(Constants.ConstantsObj.ProductVersionReceived);
            }
            finally
            {
                server.Stop();
                oms.Stop();
                Constants.ConstantsObj.ProductVersionReceived = false;
            }
        }

        [Fact]
        public void SBSModeLogsInSubscribesEverythingAndReconnects()
        {
            AppConfig config = Config(StartUpMode.SBS);
            TcpListener upstream = new TcpListener(IPAddress.Loopback, 0);
            upstream.Start();
            config.ReceiverConfig.TCPConfiguration.IPAddress = "127.0.0.1";
            config.ReceiverConfig.TCPConfiguration.Port = ((IPEndPoint)upstream.LocalEndpoint).Port;
            MISServer server = new MISServer(config);
            server.Start();
            try
            {
                using (TcpClient link = upstream.AcceptTcpClient())
                {
                    MISPacket login = TestSupport.Receive(link);
                    Assert.Equal(MISPacket.Login, login.TransCode);
                    // The server logs in as "SBS" followed by the config ID 7, which is the part
                    // of the login data before the first NUL; a Subscribe for segment 0 and token
                    // 0 follows.
                    Assert.Equal("SBS7", Encoding.ASCII.GetString(login.Data).Split('\0')[0]);
                    MISPacket subscribe = TestSupport.Receive(link);
                    Assert.Equal(MISPacket.Subscribe, subscribe.TransCode);
                    Assert.Equal("0:0", subscribe.ScripKey);

                    byte[] news = TestSupport.Packet(MISPacket.News, (int)MarketSegmentIds._BSE_EQ, 0, 42, "circular").ToBytes();
                    // The upstream writes the raw packet bytes straight onto the stream, and the
                    // server must parse them into a stored News item.
                    link.GetStream().Write(news, 0, news.Length);
                    Assert.True(TestSupport.WaitFor(() => server.Store.GetStore("NewsStore").Count == 1));
                    Assert.Equal(1, server.Store.Packets.CountBSEEQ);
                }
                upstream.Server.ReceiveTimeout = 10000;
                // Disposing the first link closes it; the server connects again and repeats its
                // Login, which this second accept reads.
                using (TcpClient again = upstream.AcceptTcpClient())
                    Assert.Equal(MISPacket.Login, TestSupport.Receive(again).TransCode);
            }
            finally
            {
                server.Stop();
                upstream.Stop();
            }
        }

        [Fact]
        public void StoreKeepsLatestPerScripEveryNewsItemAndCountsUnknownWithoutStoring()
        {
            InternalStore store = new InternalStore();
            // These two NSE_EQ packets share the key 1:101, so the later one replaces the earlier.
            store.Add(TestSupport.Packet(MISPacket.MBOMBP, (int)MarketSegmentIds._NSE_EQ, 101, 1, "old"));
            store.Add(TestSupport.Packet(MISPacket.MBOMBP, (int)MarketSegmentIds._NSE_EQ, 101, 2, "new"));
            // The NSE_FO packet for the same token is a separate key, so MBOMBPStore holds 2
            // items, with timestamps 2 and 3.
            store.Add(TestSupport.Packet(MISPacket.MBOMBP, (int)MarketSegmentIds._NSE_FO, 101, 3, "other segment"));
            store.Add(TestSupport.Packet(MISPacket.News, (int)MarketSegmentIds._OFS, 0, 4, "a"));
            // News items are all kept, even with the same key and timestamp.
            store.Add(TestSupport.Packet(MISPacket.News, (int)MarketSegmentIds._OFS, 0, 4, "b"));
            // TransCode 99 is counted as UnKnown and stored nowhere. The loop below checks this by
            // reading the first two bytes of each stored item as an Int16.
            store.Add(TestSupport.Packet(99, (int)MarketSegmentIds._NSE_FIM, 1, 5, "?"));

            Store mbombp = store.GetStore("MBOMBPStore");
            Assert.Equal(2, mbombp.Count);
            Assert.Equal(new[] { 2, 3 }, mbombp.GetAllData().Select(item => item.TimeStamp));
            Assert.Equal(2, store.GetStore("NewsStore").Count);
            Assert.Equal(6, store.PacketsRecd);
            Assert.Equal(1, store.Packets.UnKnown);
            // As asserted, the two OFS packets count under MISC_MARKET, the NSE_FIM one under
            // NSE_EQ_DEBT, and the two NSE_EQ ones under NSEEQ.
            Assert.Equal(2, store.Packets.CountMISC_MARKET);
            Assert.Equal(1, store.Packets.CountNSE_EQ_DEBT);
            Assert.Equal(2, store.Packets.CountNSEEQ);
            foreach (Store each in store.GetStores())
                foreach (StoreItem item in each.GetAllData())
                    Assert.NotEqual(99, BitConverter.ToInt16(item.GetData(), 0));
            Assert.Contains("UnKnown : 1", store.Packets.ToString());
        }
    }
}
