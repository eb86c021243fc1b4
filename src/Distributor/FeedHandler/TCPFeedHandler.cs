/*
 * Connects the TCP delivery server to one SubscriberQueue per accepted socket. Each accepted
 * socket gets a new id, is added to m_Subscribers and is started. SubscriberClosed reverses this,
 * removes the subscriber from every info subscription and frees its slot in the server's
 * connection count. Requests arrive through HandleRequest and live packets through Distribute;
 * both hand bytes to SubscriberQueue.Enqueue. m_Subscribers and m_InfoSubscriptions each have
 * their own lock and are iterated through copies, so subscribers joining or leaving do not disturb
 * a loop in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RENBEMEX.Common;
using RENBEMEX.MIS.DeliveryAgent;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;
using RENBEMEX.ODIN.MISServer.Left.Storage;

namespace RENBEMEX.MIS.Distributor.FeedHandler
{
    /// <summary>
    /// The TCP subscribers: answers their Login, Subscribe, InfoSubscribe and UDPAlive requests
    /// and hands them the live packets they subscribed.
    /// </summary>
    public class TCPFeedHandler
    {
        private TCPDeliveryServer m_DeliveryServer;
        private InternalStore m_Store;
        private List<SubscriberQueue> m_Subscribers = new List<SubscriberQueue>();
        private Dictionary<string, InfoSubscription> m_InfoSubscriptions = new Dictionary<string, InfoSubscription>();
        private int m_LastSubscriberId;
        /// <summary>
        /// Computed once from the distributor type: true for every type except NonUses and
        /// SBS_TCPIPDistributor. For example, SBS_UDPDistributor gives true.
        /// </summary>
        private bool m_SendsUDP;

        public TCPFeedHandler(DistributionConfig config, InternalStore store)
        {
            m_Store = store;
            m_SendsUDP = config.DistributorType != FeedHandlerType.NonUses && config.DistributorType != FeedHandlerType.SBS_TCPIPDistributor;
            m_DeliveryServer = new TCPDeliveryServer(config.TCPLocalIp, config.TCPLocalPort, config.TCPMaxAllowedSubscribers, new ClientAcceptedEventHandler(ClientAccepted));
        }

        public TCPDeliveryServer DeliveryServer
        {
            get { return m_DeliveryServer; }
        }

        public void Start()
        {
            m_DeliveryServer.Start();
        }

        public void Stop()
        {
            m_DeliveryServer.Stop();
            // Iterates a copy, so the list can change while subscribers are being closed.
            foreach (SubscriberQueue subscriber in GetSubscriberList())
                subscriber.Close();
        }

        public SubscriberQueue[] GetSubscriberList()
        {
            lock (m_Subscribers) return m_Subscribers.ToArray();
        }

        public SubscriberQueue GetSubscriber(int subscriberId)
        {
            // Returns null when no subscriber has that id, e.g. once SubscriberClosed has removed
            // it.
            lock (m_Subscribers) return m_Subscribers.Find(delegate(SubscriberQueue s) { return s.SubscriberId == subscriberId; });
        }

        public ArrayList GetSubscriptionList(int subscriberId, ref bool logMessageEnabled)
        {
            // Set even when the subscriber is not found and null is returned.
            logMessageEnabled = Constants.ConstantsObj.EnableLogConectionDetails;
            SubscriberQueue subscriber = GetSubscriber(subscriberId);
            return subscriber == null ? null : new ArrayList(subscriber.SubscriptionList);
        }

        public ArrayList GetInfoSubscriptionList()
        {
            lock (m_InfoSubscriptions) return new ArrayList(m_InfoSubscriptions.Values);
        }

        private void ClientAccepted(Socket socket)
        {
            // Ids start at 1 and are not reused while this handler lives.
            SubscriberQueue subscriber = new SubscriberQueue(Interlocked.Increment(ref m_LastSubscriberId), socket, this);
            // Listed before Start, but Distribute skips the subscriber until a Login sets its
            // DealerId.
            lock (m_Subscribers) m_Subscribers.Add(subscriber);
            if (Constants.ConstantsObj.EnableLogConectionDetails)
                Notifier.Notify("Subscriber " + subscriber.SubscriberId + " connected from " + subscriber.RemoteAddress + ":" + subscriber.RemotePort);
            subscriber.Start();
        }

        public void SubscriberClosed(SubscriberQueue subscriber)
        {
            lock (m_Subscribers) m_Subscribers.Remove(subscriber);
            // The info subscription entries themselves stay in the dictionary, even when their
            // last subscriber leaves.
            lock (m_InfoSubscriptions)
                foreach (InfoSubscription info in m_InfoSubscriptions.Values)
                    info.RemoveSubscriber(subscriber.SubscriberId);
            // Frees this subscriber's slot in TCPMaxAllowedSubscribers.
            m_DeliveryServer.ClientClosed();
            if (Constants.ConstantsObj.EnableLogConectionDetails)
                Notifier.Notify("Subscriber " + subscriber.SubscriberId + " " + subscriber.DealerId + " disconnected");
        }

        public void HandleRequest(SubscriberQueue subscriber, MISPacket request)
        {
            switch (request.TransCode)
            {
                case MISPacket.Login:
                    // Fields are NUL-separated: the first is the dealer id, the second the
                    // password. For example "D1\0pw" gives "D1" and "pw".
                    string[] login = Encoding.ASCII.GetString(request.Data).Split('\0');
                    // Checked only when protection is on. A login without a second field is
                    // refused as well.
                    if (Constants.ConstantsObj.MIS_PASSWORD_PROTECTION && (login.Length < 2 || login[1] != Constants.ConstantsObj.MIS_PASSWORD))
                    {
                        Notifier.Notify("Subscriber " + subscriber.SubscriberId + " " + login[0] + " refused : wrong password");
                        subscriber.Close();
                        return;
                    }
                    subscriber.DealerId = login[0];
                    if (Constants.ConstantsObj.EnableLogConectionDetails)
                        Notifier.Notify("Subscriber " + subscriber.SubscriberId + " logged in as " + subscriber.DealerId);
                    subscriber.Enqueue(new MISPacket(MISPacket.Version, 0, 0, 0, Encoding.ASCII.GetBytes(Constants.ConstantsObj.ProductVersion)).ToBytes());
                    break;
                case MISPacket.Subscribe:
                    // A repeated Subscribe is not added twice but is still answered again.
                    if (!subscriber.SubscriptionList.Contains(request.ScripKey))
                        subscriber.SubscriptionList.Add(request.ScripKey);
                    SendResponse(subscriber, request);
                    break;
                case MISPacket.InfoSubscribe:
                    // With Mini_Touchline off, the request is ignored and no entry is created.
                    if (!Constants.ConstantsObj.Enable_Mini_Touchline)
                        return;
                    lock (m_InfoSubscriptions)
                    {
                        InfoSubscription info;
                        if (!m_InfoSubscriptions.TryGetValue(request.ScripKey, out info))
                            m_InfoSubscriptions[request.ScripKey] = info = new InfoSubscription(request.MarketSegmentId, request.Token);
                        info.AddSubscriber(subscriber.SubscriberId);
                    }
                    break;
                case MISPacket.UDPAlive:
                    subscriber.UDPAlive = true;
                    break;
            }
        }

        /// <summary>
        /// Answers a subscription per SEND_RESPONSE_DATA_TCP: 1 the stored MBOMBP packet, 2 its
        /// touchline, 3 nothing. A subscription of everything (0:0) is answered with the whole store.
        /// </summary>
        private void SendResponse(SubscriberQueue subscriber, MISPacket request)
        {
            int response = Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP;
            // Any setting other than 1 or 2 sends nothing.
            if (response != 1 && response != 2)
                return;
            foreach (StoreItem item in m_Store.GetStore("MBOMBPStore").GetAllData())
            {
                // Only the item whose key equals the subscribed key is sent, unless the key is
                // "0:0".
                if (request.ScripKey != "0:0" && item.Key != request.ScripKey)
                    continue;
                subscriber.Enqueue(response == 1 ? item.GetData() : item.Packet.ToTouchline().ToBytes());
            }
        }

        /// <summary>
        /// A scrip packet goes to the logged-in subscribers that subscribed it, but for UDP-alive
        /// ones where the distributor type sends UDP (they get it by UDP); news and indices go to
        /// every logged-in subscriber; an MBOMBP packet goes as a touchline to the subscribers of
        /// its info subscription.
        /// </summary>
        public void Distribute(MISPacket packet)
        {
            byte[] bytes = packet.ToBytes();
            // Iterates a copy, so subscribers may join or leave while a packet is distributed.
            foreach (SubscriberQueue subscriber in GetSubscriberList())
            {
                // Disposed subscribers and subscribers that have not logged in get nothing.
                if (subscriber.isDisposed || Methods.IsStringEmpty(subscriber.DealerId))
                    continue;
                // Example: for a scrip packet, a UDP-alive subscriber is skipped when m_SendsUDP
                // is true. It still gets the packet by TCP, if subscribed, when m_SendsUDP is
                // false.
                if (!packet.IsScrip || (!(subscriber.UDPAlive && m_SendsUDP) && subscriber.IsSubscribed(packet.ScripKey)))
                    subscriber.Enqueue(bytes);
            }
            if (packet.TransCode != MISPacket.MBOMBP || !Constants.ConstantsObj.Enable_Mini_Touchline)
                return;
            InfoSubscription info;
            lock (m_InfoSubscriptions)
                if (!m_InfoSubscriptions.TryGetValue(packet.ScripKey, out info))
                    return;
            // Built once, only after an info subscription for this key is found.
            byte[] touchline = packet.ToTouchline().ToBytes();
            foreach (int subscriberId in info.SubscriberIds)
            {
                // Unlike the first loop, this one checks neither login nor isDisposed; ids with no
                // listed subscriber are skipped.
                SubscriberQueue subscriber = GetSubscriber(subscriberId);
                if (subscriber != null)
                    subscriber.Enqueue(touchline);
            }
        }
    }
}
