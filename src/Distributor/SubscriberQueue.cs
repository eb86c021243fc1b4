/*
 * Wraps one accepted TCP socket with two background threads started by Start. Read decodes
 * MISPacket requests and hands each one to the feed handler's HandleRequest. Send drains m_Queue
 * in batches through a DeliveryClient. Other code feeds the subscriber through Enqueue, and
 * m_Queue serves as both the lock and the monitor that wakes Send. Close acts only once, whichever
 * thread fails first: it closes the socket and reports to the feed handler through
 * SubscriberClosed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RENBEMEX.MIS.DeliveryAgent;
using RENBEMEX.MIS.Distributor.FeedHandler;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace RENBEMEX.MIS.Distributor
{
    /// <summary>
    /// One TCP subscriber: reads its requests into RequestQueue for the feed handler, and sends
    /// the packets queued for it in batches.
    /// </summary>
    public class SubscriberQueue
    {
        public bool isDisposed;
        public string DealerId;
        public int SubscriberId;
        public IPAddress RemoteAddress;
        public int RemotePort;
        public bool UDPAlive;
        /// <summary>
        /// Holds "segment:token" strings; "0:0" matches every scrip in IsSubscribed.
        /// </summary>
        public ArrayList SubscriptionList = ArrayList.Synchronized(new ArrayList());
        public long RecordCount;
        public Queue RequestQueue = Queue.Synchronized(new Queue());
        public long PacketsRecv;
        public long PacketsDequeued;

        private Socket m_Socket;
        private DeliveryClient m_Client;
        private TCPFeedHandler m_FeedHandler;
        /// <summary>
        /// Guarded by its own monitor: Enqueue pulses it and Send waits on it.
        /// </summary>
        private Queue<byte[]> m_Queue = new Queue<byte[]>();

        public SubscriberQueue(int subscriberId, Socket socket, TCPFeedHandler feedHandler)
        {
            SubscriberId = subscriberId;
            m_Socket = socket;
            m_Client = new DeliveryClient(socket);
            m_FeedHandler = feedHandler;
            IPEndPoint remote = (IPEndPoint)socket.RemoteEndPoint;
            RemoteAddress = remote.Address;
            RemotePort = remote.Port;
        }

        public DeliveryClientStatistics ClientStatistics
        {
            get { return m_Client.Statistics; }
        }

        /// <summary>
        /// Packets waiting to be sent.
        /// </summary>
        public int Count()
        {
            lock (m_Queue) return m_Queue.Count;
        }

        /// <summary>
        /// Subscribed to the scrip "segment:token", or to everything ("0:0").
        /// </summary>
        public bool IsSubscribed(string scripKey)
        {
            return SubscriptionList.Contains(scripKey) || SubscriptionList.Contains("0:0");
        }

        public void Start()
        {
            Thread reader = new Thread(new ThreadStart(Read));
            reader.Name = "Subscriber " + SubscriberId + " reader";
            reader.IsBackground = true;
            reader.Start();
            Thread sender = new Thread(new ThreadStart(Send));
            sender.Name = "Subscriber " + SubscriberId + " sender";
            sender.IsBackground = true;
            sender.Start();
        }

        public void Enqueue(byte[] packet)
        {
            lock (m_Queue)
            {
                // After Close, packets are dropped, so a closed subscriber's queue stops growing.
                if (isDisposed)
                    return;
                m_Queue.Enqueue(packet);
                RecordCount++;
                // Wakes Send, which waits on the same object.
                Monitor.Pulse(m_Queue);
            }
        }

        public void Close()
        {
            lock (m_Queue)
            {
                // The flag check under the lock makes a second call, such as one from Read after
                // Send has failed, return at once, so SubscriberClosed is raised only once.
                if (isDisposed)
                    return;
                isDisposed = true;
                // Wakes Send so it sees isDisposed and ends.
                Monitor.Pulse(m_Queue);
            }
            m_Socket.Close();
            m_FeedHandler.SubscriberClosed(this);
        }

        private void Read()
        {
            try
            {
                NetworkStream stream = new NetworkStream(m_Socket);
                MISPacket request;
                // The loop ends when ReadFrom returns null or throws; in both cases Close follows.
                while ((request = MISPacket.ReadFrom(stream)) != null)
                {
                    Interlocked.Increment(ref PacketsRecv);
                    // Counts the header as well as the payload bytes.
                    Interlocked.Add(ref ClientStatistics.TotalByteRecv, MISPacket.HeaderLength + request.Data.Length);
                    RequestQueue.Enqueue(request);
                    // Requests are handled one at a time on the reader thread. This inner loop
                    // also drains anything other code has put on the public RequestQueue.
                    while (RequestQueue.Count > 0)
                        m_FeedHandler.HandleRequest(this, (MISPacket)RequestQueue.Dequeue());
                }
            }
            catch (Exception)
            {
            }
            Close();
        }

        private void Send()
        {
            while (true)
            {
                List<byte[]> batch;
                lock (m_Queue)
                {
                    // The while re-checks the condition after each wake, so an empty queue never
                    // produces an empty batch.
                    while (m_Queue.Count == 0 && !isDisposed)
                        Monitor.Wait(m_Queue);
                    // Once the subscriber is closed, packets still in the queue are not sent.
                    if (isDisposed)
                        return;
                    // The whole queue is taken at once and the lock is released before sending, so
                    // a slow socket does not block Enqueue.
                    batch = new List<byte[]>(m_Queue);
                    m_Queue.Clear();
                }
                PacketsDequeued += batch.Count;
                try
                {
                    m_Client.Send(batch);
                }
                catch (Exception)
                {
                    // A send failure closes the subscriber; closing the socket also makes the
                    // blocked Read fail and end.
                    Close();
                    return;
                }
            }
        }
    }
}
