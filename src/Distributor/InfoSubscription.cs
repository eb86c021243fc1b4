/*
 * Holds one segment and token pair with the ids of the subscribers interested in it. Each access
 * to the id list locks that list, so callers on different threads can add, remove and read
 * concurrently.
 */
using System;
using System.Collections.Generic;

namespace RENBEMEX.MIS.Distributor
{
    /// <summary>
    /// A mini-touchline subscription of one scrip, with the ids of the subscribers that asked for it.
    /// </summary>
    public class InfoSubscription
    {
        public int MarketSegmentId;
        public int Token;
        /// <summary>
        /// Holds no duplicates, because AddSubscriber ignores an id that is already present.
        /// </summary>
        private List<int> m_SubscriberIds = new List<int>();

        public InfoSubscription(int marketSegmentId, int token)
        {
            MarketSegmentId = marketSegmentId;
            Token = token;
        }

        public bool SubscriberAllReadyExists(int subscriberId)
        {
            lock (m_SubscriberIds) return m_SubscriberIds.Contains(subscriberId);
        }

        public void AddSubscriber(int subscriberId)
        {
            lock (m_SubscriberIds)
                if (!m_SubscriberIds.Contains(subscriberId))
                    m_SubscriberIds.Add(subscriberId);
        }

        public void RemoveSubscriber(int subscriberId)
        {
            lock (m_SubscriberIds) m_SubscriberIds.Remove(subscriberId);
        }

        public int[] SubscriberIds
        {
            // Returns a copy, so the caller can iterate over it while the list changes.
            get { lock (m_SubscriberIds) return m_SubscriberIds.ToArray(); }
        }

        public override string ToString()
        {
            return MarketSegmentId + ":" + Token;
        }
    }
}
