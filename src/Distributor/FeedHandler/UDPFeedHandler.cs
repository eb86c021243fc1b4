using System;
using System.Collections;
using System.Collections.Generic;
using RENBEMEX.Common;
using RENBEMEX.MIS.DeliveryAgent;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace RENBEMEX.MIS.Distributor.FeedHandler
{
    /// <summary>
    /// The UDP broadcaster: queues each packet on every profile whose SegmentId list holds its
    /// segment; scrip packets only while a UDP-alive subscriber has subscribed the scrip, or
    /// always where there is no TCP side. SBS_TCPIPDistributor has no profiles: it sends nothing.
    /// </summary>
    public class UDPFeedHandler
    {
        private UDPDeliveryServer m_DeliveryServer;
        private TCPFeedHandler m_TCPFeedHandler;

        public UDPFeedHandler(DistributionConfig config, TCPFeedHandler tcpFeedHandler)
        {
            m_DeliveryServer = new UDPDeliveryServer(config.DistributorType == FeedHandlerType.SBS_TCPIPDistributor ? new ArrayList() : config.UDPConnectionProfileList);
            m_TCPFeedHandler = tcpFeedHandler;
        }

        public UDPDeliveryServer DeliveryServer
        {
            get { return m_DeliveryServer; }
        }

        /// <summary>
        /// The largest queue length of a profile; past it the oldest queued packet is dropped.
        /// </summary>
        public int QueueThreshold
        {
            get { return m_DeliveryServer.QueueThreshold; }
            set { m_DeliveryServer.QueueThreshold = value; }
        }

        public void Start()
        {
            m_DeliveryServer.Start();
        }

        public void Stop()
        {
            m_DeliveryServer.Stop();
        }

        public void Distribute(MISPacket packet)
        {
            if (packet.IsScrip && m_TCPFeedHandler != null && !UDPAliveSubscribers().Exists(delegate(SubscriberQueue s) { return s.IsSubscribed(packet.ScripKey); }))
                return;
            Broadcast(packet);
        }

        /// <summary>
        /// Queues the packet on every profile of its segment.
        /// </summary>
        public void Broadcast(MISPacket packet)
        {
            byte[] bytes = null;
            UDPConnectionProfile[] profiles = m_DeliveryServer.Profiles;
            for (int i = 0; i < profiles.Length; i++)
            {
                if (!profiles[i].SegmentId.Contains(packet.MarketSegmentId))
                    continue;
                if (bytes == null)
                    bytes = packet.ToBytes();
                m_DeliveryServer.Enqueue(i, bytes);
            }
        }

        /// <summary>
        /// The scrips subscribed by UDP-alive subscribers.
        /// </summary>
        public ArrayList GetSubscriptionList()
        {
            ArrayList list = new ArrayList();
            foreach (SubscriberQueue subscriber in UDPAliveSubscribers())
                foreach (string key in subscriber.SubscriptionList.ToArray())
                    if (!list.Contains(key))
                        list.Add(key);
            return list;
        }

        /// <summary>
        /// The info subscriptions of UDP-alive subscribers, under the id NormalProfileId.
        /// </summary>
        public ArrayList GetInfoSubscriptionList()
        {
            ArrayList list = new ArrayList();
            if (m_TCPFeedHandler == null)
                return list;
            List<SubscriberQueue> subscribers = UDPAliveSubscribers();
            foreach (InfoSubscription info in m_TCPFeedHandler.GetInfoSubscriptionList())
            {
                if (!subscribers.Exists(delegate(SubscriberQueue s) { return info.SubscriberAllReadyExists(s.SubscriberId); }))
                    continue;
                InfoSubscription profileInfo = new InfoSubscription(info.MarketSegmentId, info.Token);
                profileInfo.AddSubscriber(Constants.ConstantsObj.NormalProfileId);
                list.Add(profileInfo);
            }
            return list;
        }

        /// <summary>
        /// The smallest and the largest queue count of the profiles.
        /// </summary>
        public void getUdpQueueCount(ref int minProfileIdQueCount, ref int maxProfileIdQueCount)
        {
            for (int i = 0; i < m_DeliveryServer.Profiles.Length; i++)
            {
                int count = m_DeliveryServer.GetQueueCount(i);
                if (i == 0 || count < minProfileIdQueCount)
                    minProfileIdQueCount = count;
                if (i == 0 || count > maxProfileIdQueCount)
                    maxProfileIdQueCount = count;
            }
        }

        private List<SubscriberQueue> UDPAliveSubscribers()
        {
            List<SubscriberQueue> list = new List<SubscriberQueue>();
            if (m_TCPFeedHandler != null)
                foreach (SubscriberQueue subscriber in m_TCPFeedHandler.GetSubscriberList())
                    if (subscriber.UDPAlive && !subscriber.isDisposed)
                        list.Add(subscriber);
            return list;
        }
    }
}
