/*
 * Routes each packet to one of five fixed stores by trans code and keeps the running counts. The
 * constructor fills m_StoreList in a fixed order and indexes it by name. Add relies on those
 * positions: 0 is MBOMBP, 1 DPR, 2 BhavCopy, 3 news and 4 indices, so reordering the array changes
 * where packets land. Packets with other codes, such as Touchline or Version, are counted but not
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace RENBEMEX.ODIN.MISServer.Left.Storage
{
    /// <summary>
    /// The server's stores and counters. Add counts every packet and keeps the latest of each
    /// kind: MBOMBP, DPR and BhavCopy per scrip, every news item, indices per (segment, token).
    /// </summary>
    public class InternalStore
    {
        private Dictionary<string, Store> m_Stores = new Dictionary<string, Store>();
        private Store[] m_StoreList;
        private PacketsInfo m_Packets = new PacketsInfo();
        private long m_PacketsRecd;

        public InternalStore()
        {
            m_StoreList = new Store[] {
                new ScripStore("MBOMBPStore"),
                new ScripStore("DPRStore"),
                new ScripStore("BhavCopyStore"),
                new NewsStore("NewsStore"),
                new BCastIndicesStore("IndicesStore") };
            foreach (Store store in m_StoreList)
                m_Stores[store.Name] = store;
        }

        public Store GetStore(string name)
        {
            Store store;
            // An unknown name gives null rather than throwing.
            return m_Stores.TryGetValue(name, out store) ? store : null;
        }

        public Store[] GetStores()
        {
            // This is a shallow copy. Callers may change the returned array without touching
            // m_StoreList, but the Store objects themselves are shared.
            return (Store[])m_StoreList.Clone();
        }

        public PacketsInfo Packets
        {
            get { return m_Packets; }
        }

        public long PacketsRecd
        {
            // Interlocked.Read keeps the 64-bit read whole on 32-bit platforms while Add
            // increments the counter on a receiver thread.
            get { return Interlocked.Read(ref m_PacketsRecd); }
        }

        public void Add(MISPacket packet)
        {
            Interlocked.Increment(ref m_PacketsRecd);
            m_Packets.Count(packet);
            switch (packet.TransCode)
            {
                case MISPacket.MBOMBP: m_StoreList[0].Put(new ScripStoreItem(packet)); break;
                case MISPacket.DPR: m_StoreList[1].Put(new ScripStoreItem(packet)); break;
                case MISPacket.BhavCopy: m_StoreList[2].Put(new ScripStoreItem(packet)); break;
                case MISPacket.News: m_StoreList[3].Put(new NewsStoreItem(packet)); break;
                case MISPacket.Indices: m_StoreList[4].Put(new BCastIndicesStoreItem(packet)); break;
            }
        }
    }
}
