/*
 * Passes live packets to the TCP and UDP feed handlers, and runs a background thread that sends
 * the MBOMBPStore contents through the UDP handler once a second. The constructor picks the
 * handlers by distributor type: SBS_UDPDistributor gets no TCP handler and NonUses gets no UDP
 * handler, so each use checks for null. Distribute stamps m_LastLivePacket, and the round-robin
 * thread reads that stamp to pause while live data flows. The per-segment step counts are static
 * dictionaries shared by all instances, and RoundRobin reads the working copy under
 * _MutexStepBroadcast.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RENBEMEX.Common;
using RENBEMEX.MIS.Distributor.FeedHandler;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;
using RENBEMEX.ODIN.MISServer.Left.Storage;

namespace RENBEMEX.MIS.Distributor
{
    /// <summary>
    /// Hands every live packet to the TCP and UDP feed handlers that the distributor type asks
    /// for, and runs round robin: the stored MBOMBP packets broadcast again each second.
    /// </summary>
    public class InfoDistributor
    {
        /// <summary>
        /// Packets a second that round robin sends of each segment (0: the whole segment at once);
        /// Org holds the values of Constants.xml, one entry per MarketSegmentIds value.
        /// </summary>
        public static Dictionary<int, Int16> StepBroadcastIndexSettingsOrg = new Dictionary<int, Int16>();
        /// <summary>
        /// The working copy, read by RoundRobin under _MutexStepBroadcast. It is built as a
        /// separate dictionary, so changing it leaves the Org values unchanged.
        /// </summary>
        public static Dictionary<int, Int16> StepBroadcastIndexSettings;
        public static object _MutexStepBroadcast = new object();

        static InfoDistributor()
        {
            // Every MarketSegmentIds value starts at 0, so a segment missing from
            // StepBroadcastIndexList sends its whole store on each pass. A later list entry for
            // the same segment overwrites an earlier one.
            foreach (int segment in Enum.GetValues(typeof(MarketSegmentIds)))
                StepBroadcastIndexSettingsOrg[segment] = 0;
            foreach (StepBroadcastIndex index in Constants.ConstantsObj.StepBroadcastIndexList)
                StepBroadcastIndexSettingsOrg[index.MarketSegmentId] = index.StepCount;
            StepBroadcastIndexSettings = new Dictionary<int, Int16>(StepBroadcastIndexSettingsOrg);
        }

        private DistributionConfig m_Config;
        private InternalStore m_Store;
        private TCPFeedHandler m_InteractiveFeedHandler;
        private UDPFeedHandler m_BroadcastFeedHandler;
        /// <summary>
        /// MinValue means no live packet has arrived yet, so round robin is not held back at first.
        /// </summary>
        private DateTime m_LastLivePacket = DateTime.MinValue;
        /// <summary>
        /// Set to stop the current round-robin thread; null while none runs.
        /// </summary>
        private ManualResetEvent m_RoundRobinStop;

        public InfoDistributor(DistributionConfig config, InternalStore store)
        {
            m_Config = config;
            m_Store = store;
            // Without a TCP side, the UDP handler gets a null TCP handler and broadcasts scrip
            // packets with no subscription check.
            if (config.DistributorType != FeedHandlerType.SBS_UDPDistributor)
                m_InteractiveFeedHandler = new TCPFeedHandler(config, store);
            // Without a UDP handler, SetRoundRobinState never starts a thread.
            if (config.DistributorType != FeedHandlerType.NonUses)
                m_BroadcastFeedHandler = new UDPFeedHandler(config, m_InteractiveFeedHandler);
        }

        public TCPFeedHandler InteractiveFeedHandler
        {
            get { return m_InteractiveFeedHandler; }
        }

        public UDPFeedHandler BroadcastFeedHandler
        {
            get { return m_BroadcastFeedHandler; }
        }

        public DistributionConfig Config
        {
            get { return m_Config; }
        }

        public void Start()
        {
            if (m_BroadcastFeedHandler != null)
                m_BroadcastFeedHandler.Start();
            if (m_InteractiveFeedHandler != null)
                m_InteractiveFeedHandler.Start();
        }

        public void Stop()
        {
            // Round robin is told to stop before the handlers it broadcasts through are stopped.
            SetRoundRobinState(false, false);
            if (m_InteractiveFeedHandler != null)
                m_InteractiveFeedHandler.Stop();
            if (m_BroadcastFeedHandler != null)
                m_BroadcastFeedHandler.Stop();
        }

        /// <summary>
        /// Live packets are MBOMBP, DPR, BhavCopy, News and Indices; the others are not sent on.
        /// </summary>
        public void Distribute(MISPacket packet)
        {
            // The check relies on the live trans codes lying between MBOMBP and Indices. An
            // out-of-range code returns before the timestamp, so it neither reaches subscribers
            // nor holds back round robin.
            if (packet.TransCode < MISPacket.MBOMBP || packet.TransCode > MISPacket.Indices)
                return;
            m_LastLivePacket = DateTime.UtcNow;
            if (m_InteractiveFeedHandler != null)
                m_InteractiveFeedHandler.Distribute(packet);
            if (m_BroadcastFeedHandler != null)
                m_BroadcastFeedHandler.Distribute(packet);
        }

        /// <summary>
        /// Starts or stops round robin. Without overrideMarketEvents it waits while live packets
        /// are flowing (one in the last second).
        /// </summary>
        public void SetRoundRobinState(bool start, bool overrideMarketEvents)
        {
            lock (this)
            {
                // A running round robin is always stopped first, so only the newest thread keeps
                // looping. An older thread ends after its current pass, and a call with start true
                // restarts round robin with the new override.
                if (m_RoundRobinStop != null)
                {
                    m_RoundRobinStop.Set();
                    m_RoundRobinStop = null;
                    Notifier.Notify("Round Robin stopped");
                }
                if (!start || m_BroadcastFeedHandler == null)
                    return;
                // Each thread captures its own event in the delegate, so setting the field to null
                // never leaves a running thread without its stop signal.
                ManualResetEvent stop = new ManualResetEvent(false);
                m_RoundRobinStop = stop;
                Thread thread = new Thread(delegate() { RoundRobin(stop, overrideMarketEvents); });
                thread.Name = "RoundRobin";
                // A background thread does not keep the process alive.
                thread.IsBackground = true;
                thread.Start();
                Notifier.Notify("Round Robin started" + (overrideMarketEvents ? " (override market events)" : ""));
            }
        }

        private void RoundRobin(ManualResetEvent stop, bool overrideMarketEvents)
        {
            // Holds the index where the next pass starts in each segment. It persists across
            // passes, so a stepped segment cycles through its whole store.
            Dictionary<int, int> next = new Dictionary<int, int>();
            // WaitOne(1000) paces one pass a second and returns true as soon as the event is set,
            // which ends the loop.
            while (!stop.WaitOne(1000))
            {
                // A pass is skipped if a live packet arrived less than a second ago.
                if (!overrideMarketEvents && DateTime.UtcNow - m_LastLivePacket < TimeSpan.FromSeconds(1))
                    continue;
                // Stored packets are grouped by segment afresh on each pass, so changes to the
                // store show up within a second. Every group has at least one item.
                Dictionary<int, List<StoreItem>> segments = new Dictionary<int, List<StoreItem>>();
                foreach (StoreItem item in m_Store.GetStore("MBOMBPStore").GetAllData())
                {
                    List<StoreItem> items;
                    if (!segments.TryGetValue(item.Packet.MarketSegmentId, out items))
                        segments[item.Packet.MarketSegmentId] = items = new List<StoreItem>();
                    items.Add(item);
                }
                foreach (KeyValuePair<int, List<StoreItem>> segment in segments)
                {
                    short step;
                    lock (_MutexStepBroadcast)
                        StepBroadcastIndexSettings.TryGetValue(segment.Key, out step);
                    List<StoreItem> items = segment.Value;
                    // Example with 10 items and step 3: successive passes send indexes 0-2, 3-5,
                    // 6-8, then 9,0,1, and next goes 3, 6, 9, 2. With step 0 or below, all 10 are
                    // sent and next stays where it was. The modulo keeps indexes valid when the
                    // store shrinks.
                    int count = step <= 0 ? items.Count : Math.Min((int)step, items.Count);
                    int first;
                    // A segment seen for the first time starts at 0.
                    next.TryGetValue(segment.Key, out first);
                    for (int i = 0; i < count; i++)
                        m_BroadcastFeedHandler.Broadcast(items[(first + i) % items.Count].Packet);
                    next[segment.Key] = (first + count) % items.Count;
                }
            }
        }
    }
}
