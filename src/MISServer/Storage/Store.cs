/*
 * Stores wrap packets as StoreItems and keep them in arrival order in m_Items. The base Store
 * replaces an item whose Key it already holds in place, so each slot keeps the position of the
 * key's first arrival and the content of its latest packet. NewsStore skips the index and appends
 * every item. Each member shown reaches m_Items under a lock on the list itself, and GetAllData
 * returns a copy, so callers can iterate while packets keep arriving.
 */
using System;
using System.Collections.Generic;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace RENBEMEX.ODIN.MISServer.Left.Storage
{
    /// <summary>
    /// A stored packet. Key is "segment:token", or the TimeStamp for news.
    /// </summary>
    public class StoreItem
    {
        protected MISPacket m_Packet;

        public StoreItem(MISPacket packet)
        {
            m_Packet = packet;
        }

        /// <summary>
        /// Key is virtual so NewsStoreItem can key by TimeStamp. Store.Put reads it both for the
        /// index lookup and for the insert.
        /// </summary>
        public virtual string Key
        {
            get { return m_Packet.ScripKey; }
        }

        public int TimeStamp
        {
            get { return m_Packet.TimeStamp; }
        }

        public MISPacket Packet
        {
            get { return m_Packet; }
        }

        public byte[] GetData()
        {
            // The packet is encoded again on every call, giving the 16-byte header followed by the
            // data.
            return m_Packet.ToBytes();
        }

        public override string ToString()
        {
            return "TransCode " + m_Packet.TransCode + " Key " + Key + " TimeStamp " + TimeStamp + " Length " + m_Packet.Data.Length;
        }
    }

    public class ScripStoreItem : StoreItem
    {
        public ScripStoreItem(MISPacket packet) : base(packet) { }

        public int Token
        {
            get { return m_Packet.Token; }
        }

        public int MarketSegmentID
        {
            get { return m_Packet.MarketSegmentId; }
        }
    }

    public class NewsStoreItem : StoreItem
    {
        public NewsStoreItem(MISPacket packet) : base(packet) { }

        public override string Key
        {
            // News items with the same TimeStamp share a key. That matters only to the base Put,
            // since NewsStore.Put ignores keys.
            get { return TimeStamp.ToString(); }
        }

        public int MarketSegmentID
        {
            get { return m_Packet.MarketSegmentId; }
        }
    }

    public class BCastIndicesStoreItem : StoreItem
    {
        public BCastIndicesStoreItem(MISPacket packet) : base(packet) { }

        public int MarketSegmentID
        {
            get { return m_Packet.MarketSegmentId; }
        }
    }

    /// <summary>
    /// Keeps the latest item per key.
    /// </summary>
    public class Store
    {
        private string m_Name;
        protected List<StoreItem> m_Items = new List<StoreItem>();
        /// <summary>
        /// Maps each key to its slot in m_Items. Items are never removed, so slots never shift and
        /// stay valid. The map is guarded by the m_Items lock.
        /// </summary>
        private Dictionary<string, int> m_Index = new Dictionary<string, int>();

        public Store(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public int Count
        {
            get { lock (m_Items) return m_Items.Count; }
        }

        public StoreItem[] GetAllData()
        {
            lock (m_Items) return m_Items.ToArray();
        }

        public virtual void Put(StoreItem item)
        {
            lock (m_Items)
            {
                int index;
                if (m_Index.TryGetValue(item.Key, out index))
                {
                    // A repeated key, such as a second MBOMBP packet for "1:500", overwrites its
                    // slot and leaves Count unchanged.
                    m_Items[index] = item;
                }
                else
                {
                    // The index is recorded before Add, so it equals the old Count. With 3 items,
                    // a new key is stored at index 3 and the list grows to 4.
                    m_Index[item.Key] = m_Items.Count;
                    m_Items.Add(item);
                }
            }
        }
    }

    public class ScripStore : Store
    {
        public ScripStore(string name) : base(name) { }
    }

    public class BCastIndicesStore : Store
    {
        public BCastIndicesStore(string name) : base(name) { }
    }

    /// <summary>
    /// Keeps every news item, in the order received.
    /// </summary>
    public class NewsStore : Store
    {
        public NewsStore(string name) : base(name) { }

        public override void Put(StoreItem item)
        {
            // News is appended without de-duplication, so Count grows with every news packet.
            lock (m_Items) m_Items.Add(item);
        }
    }
}
