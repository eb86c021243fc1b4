/*
 * Drives InfoDistributor end to end over loopback sockets. Each test starts it with a generated
 * DistributionConfig whose TCP port is free and whose UDP target is this class's own UdpClient. It
 * then logs in TCP clients, feeds packets through Distribute and reads what arrives by TCP or UDP.
 * xUnit builds a new instance per test, so the store, socket and port are fresh each time. Dispose
 * stops the distributor and resets the two static Constants values the tests change.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using RENBEMEX.Common;
using RENBEMEX.MIS.Distributor;
using RENBEMEX.MIS.Distributor.FeedHandler;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;
using RENBEMEX.ODIN.MISServer.Left.Storage;
using Xunit;

namespace RENBEMEX.MIS.UI.Tests
{
    public class DistributorTests : IDisposable
    {
        private InternalStore m_Store = new InternalStore();
        private InfoDistributor m_Distributor;
        /// <summary>
        /// Port 0 lets the OS choose a free loopback port; Start passes that port as the UDP
        /// destination, so broadcasts land on this socket.
        /// </summary>
        private UdpClient m_Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private int m_Port = TestSupport.FreePort();

        public DistributorTests()
        {
            // With a 3 second timeout, a datagram that never comes makes Receive throw and fail
            // the test instead of hanging it.
            m_Udp.Client.ReceiveTimeout = 3000;
        }

        /// <summary>
        /// Start must run before Login or Distribute, since both use m_Distributor and the port it
        /// listens on.
        /// </summary>
        private InfoDistributor Start(FeedHandlerType type, int maxSubscribers = 10)
        {
            DistributionConfig config = TestSupport.Distribution(type, m_Port, ((IPEndPoint)m_Udp.Client.LocalEndPoint).Port);
            config.TCPMaxAllowedSubscribers = maxSubscribers;
            m_Distributor = new InfoDistributor(config, m_Store);
            m_Distributor.Start();
            return m_Distributor;
        }

        private TcpClient Login(string dealer, string password = "")
        {
            TcpClient client = TestSupport.Connect(m_Port);
            // The payload is the dealer id and the password separated by a NUL. The server answers
            // a login with a Version packet, so the check confirms the login before the client is
            // used.
            TestSupport.Send(client, MISPacket.Login, 0, 0, dealer + "\0" + password);
            Assert.Equal(MISPacket.Version, TestSupport.Receive(client).TransCode);
            return client;
        }

        private void Distribute(MISPacket packet)
        {
            // Storing first means a later Subscribe for the same scrip can be answered from the
            // store, as in the subscribe test.
            m_Store.Add(packet);
            m_Distributor.Distribute(packet);
        }

        private MISPacket ReceiveUdp()
        {
            IPEndPoint from = null;
            return MISPacket.Parse(m_Udp.Receive(ref from));
        }

        public void Dispose()
        {
            if (m_Distributor != null)
                m_Distributor.Stop();
            m_Udp.Close();
            // Constants.ConstantsObj is shared static state, so these two settings are reset to 1
            // and false here even when the test fails.
            Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP = 1;
            Constants.ConstantsObj.MIS_PASSWORD_PROTECTION = false;
        }

        [Fact]
        public void TCPSubscriberGetsTheScripsItSubscribedAndIsListedWithItsCounts()
        {
            Start(FeedHandlerType.SBS_TCPIPDistributor);
            using (TcpClient client = Login("AB1"))
            {
                TestSupport.Send(client, MISPacket.Subscribe, 1, 101);
                TCPFeedHandler handler = m_Distributor.InteractiveFeedHandler;
                // The server handles the Subscribe on its own thread, so the test polls until the
                // subscription is listed before distributing anything.
                Assert.True(TestSupport.WaitFor(() => handler.GetSubscriberList()[0].SubscriptionList.Count == 1));

                // The 1:102 packet must not be delivered, so the first packet the client reads has
                // to be the 1:101 one.
                Distribute(TestSupport.Packet(MISPacket.MBOMBP, 1, 102, 1, "not subscribed"));
                Distribute(TestSupport.Packet(MISPacket.MBOMBP, 1, 101, 2, "subscribed"));
                MISPacket received = TestSupport.Receive(client);
                Assert.Equal("1:101", received.ScripKey);
                Assert.Equal("subscribed", Encoding.ASCII.GetString(received.Data));

                SubscriberQueue subscriber = Assert.Single(handler.GetSubscriberList());
                Assert.Equal("AB1", subscriber.DealerId);
                Assert.Equal(1, handler.DeliveryServer.CurrentConnections);
                // Packets from the client: Login and Subscribe make 2.
                Assert.Equal(2, subscriber.PacketsRecv);
                Assert.Equal(2, subscriber.RecordCount);
                // Two headers plus the login payload, where "AB1", the NUL and an empty password
                // make 4 bytes.
                Assert.Equal(MISPacket.HeaderLength + 4 + MISPacket.HeaderLength, subscriber.ClientStatistics.TotalByteRecv);
                // Bytes sent are the Version reply carrying the product version, plus the 10-byte
                // "subscribed" packet. The send statistics can update after the client has already
                // read the data, hence the wait.
                Assert.True(TestSupport.WaitFor(() => subscriber.ClientStatistics.SendCount >= 1 && subscriber.ClientStatistics.TotalByteSend == MISPacket.HeaderLength + Constants.ConstantsObj.ProductVersion.Length + MISPacket.HeaderLength + 10));
                bool log = true;
                // Besides the list, the call sets the ref flag to whether connection details are
                // logged, which the next assert compares.
                Assert.Equal(new ArrayList { "1:101" }, handler.GetSubscriptionList(subscriber.SubscriberId, ref log));
                Assert.Equal(Constants.ConstantsObj.EnableLogConectionDetails, log);
            }
            Assert.True(TestSupport.WaitFor(() => m_Distributor.InteractiveFeedHandler.DeliveryServer.CurrentConnections == 0));
        }

        [Fact]
        public void SubscribeIsAnsweredWithTheStoredPacketItsTouchlineOrNothing()
        {
            Start(FeedHandlerType.SBS_TCPIPDistributor);
            m_Store.Add(TestSupport.Packet(MISPacket.MBOMBP, 1, 101, 1, "0123456789abcdefXYZ"));
            using (TcpClient client = Login("AB1"))
            {
                // Mode 1 returns the whole stored packet, all 19 data bytes. Mode 2 returns a
                // Touchline carrying only the first 16 data bytes. Mode 3 sends nothing back.
                Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP = 1;
                TestSupport.Send(client, MISPacket.Subscribe, 1, 101);
                Assert.Equal(19, TestSupport.Receive(client).Data.Length);

                Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP = 2;
                TestSupport.Send(client, MISPacket.Subscribe, 1, 101);
                MISPacket touchline = TestSupport.Receive(client);
                Assert.Equal(MISPacket.Touchline, touchline.TransCode);
                Assert.Equal("0123456789abcdef", Encoding.ASCII.GetString(touchline.Data));

                Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP = 3;
                TestSupport.Send(client, MISPacket.Subscribe, 1, 101);
                // Mode 3 gives nothing to read, so the test waits until the server has counted the
                // third Subscribe (Login plus three Subscribes make 4). It then distributes a News
                // marker: if News is the next packet the client gets, no reply was queued ahead of
                // it.
                Assert.True(TestSupport.WaitFor(() => m_Distributor.InteractiveFeedHandler.GetSubscriberList()[0].PacketsRecv == 4));
                // News for token 0 reaches the client even though it subscribed only to 1:101.
                Distribute(TestSupport.Packet(MISPacket.News, 1, 0, 2, "marker"));
                Assert.Equal(MISPacket.News, TestSupport.Receive(client).TransCode);
            }
        }

        [Fact]
        public void ConnectionsPastTheMaximumAndWrongPasswordsAreClosed()
        {
            Start(FeedHandlerType.SBS_TCPIPDistributor, 1);
            Constants.ConstantsObj.MIS_PASSWORD_PROTECTION = true;
            string password = Constants.ConstantsObj.MIS_PASSWORD;
            Constants.ConstantsObj.MIS_PASSWORD = "secret";
            try
            {
                using (TcpClient wrong = TestSupport.Connect(m_Port))
                {
                    // The wrong password gets the connection closed. The wait afterwards lets the
                    // server drop it, so it does not count against the one-subscriber limit when
                    // the right login follows.
                    Assert.True(TestSupport.LoginClosed(wrong, "AB1\0guess"));
                }
                Assert.True(TestSupport.WaitFor(() => m_Distributor.InteractiveFeedHandler.DeliveryServer.CurrentConnections == 0));
                using (TcpClient first = Login("AB1", "secret"))
                using (TcpClient second = TestSupport.Connect(m_Port))
                {
                    // The password is right, but one subscriber is already logged in and the limit
                    // is 1, so this login is closed.
                    Assert.True(TestSupport.LoginClosed(second, "AB2\0secret"));
                    Assert.Single(m_Distributor.InteractiveFeedHandler.GetSubscriberList());
                }
            }
            finally
            {
                // Only the password is restored here; Dispose resets MIS_PASSWORD_PROTECTION.
                Constants.ConstantsObj.MIS_PASSWORD = password;
            }
        }

        [Fact]
        public void UDPProfileGetsPacketsOfItsSegmentsAndUDPAliveSubscribersTheirScrips()
        {
            Start(FeedHandlerType.MIS__TCPIPUDPDistributor);
            UDPFeedHandler broadcaster = m_Distributor.BroadcastFeedHandler;
            Distribute(TestSupport.Packet(MISPacket.News, 2, 0, 1, "other segment"));
            Distribute(TestSupport.Packet(MISPacket.MBOMBP, 1, 101, 2, "nobody subscribed"));
            Distribute(TestSupport.Packet(MISPacket.News, 1, 0, 3, "news"));
            // The profile covers segment 1 but not 2, and nobody has subscribed to 1:101 yet.
            // Timestamp 3 arriving first therefore shows both earlier packets were skipped.
            Assert.Equal(3, ReceiveUdp().TimeStamp);

            using (TcpClient client = Login("UDP1"))
            {
                // After UDPAlive, this TCP subscriber's scrips are listed by the broadcaster, as
                // asserted below.
                TestSupport.Send(client, MISPacket.UDPAlive, 0, 0);
                TestSupport.Send(client, MISPacket.Subscribe, 1, 101);
                Assert.Equal(MISPacket.MBOMBP, TestSupport.Receive(client).TransCode);
                Assert.Equal(new ArrayList { "1:101" }, broadcaster.GetSubscriptionList());

                Distribute(TestSupport.Packet(MISPacket.MBOMBP, 1, 101, 4, "by udp"));
                Distribute(TestSupport.Packet(MISPacket.News, 1, 0, 5, "by both"));
                // The subscribed scrip now goes only by UDP, while News goes by both, so the
                // client's next TCP packet is timestamp 5, not 4.
                Assert.Equal(4, ReceiveUdp().TimeStamp);
                Assert.Equal(5, TestSupport.Receive(client).TimeStamp);
                // Three datagrams in all: timestamps 3, 4 and 5.
                Assert.True(TestSupport.WaitFor(() => broadcaster.DeliveryServer.PacketSendCount == 3));
            }
        }

        [Fact]
        public void UDPQueueDropsTheOldestPastItsThreshold()
        {
            // Nothing starts this broadcaster, so all three broadcasts stay queued. With a
            // threshold of 2 the oldest is dropped, and min and max both report 2.
            UDPFeedHandler broadcaster = new UDPFeedHandler(TestSupport.Distribution(FeedHandlerType.SBS_UDPDistributor, 0, 1), null);
            broadcaster.QueueThreshold = 2;
            for (int i = 0; i < 3; i++)
                broadcaster.Broadcast(TestSupport.Packet(MISPacket.News, 1, 0, i));
            int min = -1, max = -1;
            broadcaster.getUdpQueueCount(ref min, ref max);
            Assert.Equal(2, min);
            Assert.Equal(2, max);
        }

        [Fact]
        public void RoundRobinBroadcastsTheStepCountOfEachSegmentEverySecondUntilStopped()
        {
            Start(FeedHandlerType.SBS_UDPDistributor);
            for (int token = 1; token <= 3; token++)
                m_Store.Add(TestSupport.Packet(MISPacket.MBOMBP, 1, token, token));
            // StepBroadcastIndexSettings is static, so the old value is restored in finally. A
            // step of 2 sends segment 1's stored packets two at a time, wrapping to the start: 1,
            // 2, then 3, 1.
            short step = InfoDistributor.StepBroadcastIndexSettings[1];
            InfoDistributor.StepBroadcastIndexSettings[1] = 2;
            try
            {
                // The second argument true lets round robin send even while live packets flow; the
                // next test passes false.
                m_Distributor.SetRoundRobinState(true, true);
                Assert.Equal(new[] { 1, 2, 3, 1 }, new[] { ReceiveUdp().Token, ReceiveUdp().Token, ReceiveUdp().Token, ReceiveUdp().Token });
                m_Distributor.SetRoundRobinState(false, true);
                // The sender counts a datagram after it is sent, so the count may lag the receipt.
                Assert.True(TestSupport.WaitFor(() => m_Distributor.BroadcastFeedHandler.DeliveryServer.PacketSendCount >= 4));
                long sent = m_Distributor.BroadcastFeedHandler.DeliveryServer.PacketSendCount;
                // The count staying the same for 1.5 seconds after stopping shows no further round
                // was sent.
                System.Threading.Thread.Sleep(1500);
                Assert.Equal(sent, m_Distributor.BroadcastFeedHandler.DeliveryServer.PacketSendCount);
            }
            finally
            {
                InfoDistributor.StepBroadcastIndexSettings[1] = step;
            }
        }
    
        [Fact]
        public void RoundRobinWithoutOverrideWaitsWhileLivePacketsFlow()
        {
            Start(FeedHandlerType.SBS_UDPDistributor);
            m_Store.Add(TestSupport.Packet(MISPacket.MBOMBP, 1, 1, 1));
            // Without the override, round robin holds off while live packets keep coming every 200
            // ms. So every live datagram (token 2) must arrive before the first round-robin one
            // (token 1), which comes only after the loop stops.
            m_Distributor.SetRoundRobinState(true, false);
            int live = 0;
            DateTime end = DateTime.UtcNow.AddSeconds(2.5);
            while (DateTime.UtcNow < end)
            {
                m_Distributor.Distribute(TestSupport.Packet(MISPacket.MBOMBP, 1, 2, 2));
                live++;
                System.Threading.Thread.Sleep(200);
            }
            for (int i = 0; i < live; i++)
                Assert.Equal(2, ReceiveUdp().Token);
            Assert.Equal(1, ReceiveUdp().Token);
        }

        [Fact]
        public void TCPOnlySBSHasABroadcasterOfItsUDPAliveScripsThatSendsNothing()
        {
            Start(FeedHandlerType.SBS_TCPIPDistributor);
            // A TCP-only SBS still has a BroadcastFeedHandler that tracks UDPAlive subscriptions.
            // The final Poll, with its timeout of 500000 microseconds (0.5 s), shows that no
            // datagram reached the UDP socket.
            UDPFeedHandler broadcaster = m_Distributor.BroadcastFeedHandler;
            using (TcpClient client = Login("SU8"))
            {
                TestSupport.Send(client, MISPacket.UDPAlive, 0, 0);
                TestSupport.Send(client, MISPacket.Subscribe, 1, 101);
                Assert.True(TestSupport.WaitFor(() => broadcaster.GetSubscriptionList().Count == 1));
                Distribute(TestSupport.Packet(MISPacket.News, 1, 0, 1, "news"));
                Assert.Equal(MISPacket.News, TestSupport.Receive(client).TransCode);
            }
            Assert.False(m_Udp.Client.Poll(500000, SelectMode.SelectRead));
        }

        [Fact]
        public void UDPAliveSubscriberOfATCPOnlySBSGetsItsLiveScripsByTCP()
        {
            Start(FeedHandlerType.SBS_TCPIPDistributor);
            using (TcpClient client = Login("SU8"))
            {
                TestSupport.Send(client, MISPacket.UDPAlive, 0, 0);
                TestSupport.Send(client, MISPacket.Subscribe, 1, 101);
                Assert.True(TestSupport.WaitFor(() => m_Distributor.InteractiveFeedHandler.GetSubscriberList()[0].SubscriptionList.Count == 1));
                // Unlike the MIS distributor, where this scrip went only by UDP, a TCP-only SBS
                // delivers it to the UDPAlive subscriber over TCP.
                Distribute(TestSupport.Packet(MISPacket.MBOMBP, 1, 101, 300, "live"));
                Assert.Equal(300, TestSupport.Receive(client).TimeStamp);
            }
        }

        [Fact]
        public void UDPOnlySBSBroadcastsTheLiveScripPacketsOfItsProfileSegments()
        {
            Start(FeedHandlerType.SBS_UDPDistributor);
            // Segment 2 is skipped. MBOMBP, DPR and BhavCopy packets of segment 1 are broadcast
            // with no subscriber at all, unlike the MIS distributor, which did not broadcast an
            // unsubscribed scrip.
            Distribute(TestSupport.Packet(MISPacket.MBOMBP, 2, 201, 1, "other segment"));
            Distribute(TestSupport.Packet(MISPacket.MBOMBP, 1, 101, 2));
            Distribute(TestSupport.Packet(MISPacket.DPR, 1, 101, 3));
            Distribute(TestSupport.Packet(MISPacket.BhavCopy, 1, 102, 4));
            Assert.Equal(new[] { 2, 3, 4 }, new[] { ReceiveUdp().TimeStamp, ReceiveUdp().TimeStamp, ReceiveUdp().TimeStamp });
        }
    }
}
