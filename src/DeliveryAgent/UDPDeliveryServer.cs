/*
 * Sends packets by UDP with one queue and one background sender thread per profile, both indexed
 * by the profile's position in the list passed to the constructor. Enqueue produces and Send
 * consumes; they share each queue's monitor. Pulse wakes the sender, and PulseAll in Stop wakes
 * every waiting sender so its thread can end. Packets still queued at Stop are not sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RENBEMEX.Common;

namespace RENBEMEX.MIS.DeliveryAgent
{
    /// <summary>
    /// One send queue per UDP profile, each sent to the profile's MulticastGroup, or else its
    /// RemoteAddress, at RemotePort. Past QueueThreshold the oldest queued packet is dropped.
    /// </summary>
    public class UDPDeliveryServer
    {
        private UDPConnectionProfile[] m_Profiles;
        private Queue<byte[]>[] m_Queues;
        private long m_PacketSendCount;
        /// <summary>
        /// Maximum packets held per profile queue, 10000 unless set.
        /// </summary>
        private int m_QueueThreshold = 10000;
        private volatile bool m_Running;

        public UDPDeliveryServer(IList profiles)
        {
            m_Profiles = new UDPConnectionProfile[profiles.Count];
            profiles.CopyTo(m_Profiles, 0);
            m_Queues = new Queue<byte[]>[m_Profiles.Length];
            for (int i = 0; i < m_Queues.Length; i++)
                m_Queues[i] = new Queue<byte[]>();
        }

        public long PacketSendCount
        {
            get { return Interlocked.Read(ref m_PacketSendCount); }
        }

        public int QueueThreshold
        {
            get { return m_QueueThreshold; }
            set { m_QueueThreshold = value; }
        }

        public UDPConnectionProfile[] Profiles
        {
            get { return m_Profiles; }
        }

        public int GetQueueCount(int profile)
        {
            // Locks the same monitor that Enqueue and the sender thread use, so the count is read
            // consistently.
            lock (m_Queues[profile]) return m_Queues[profile].Count;
        }

        public void Start()
        {
            m_Running = true;
            // One thread per profile, passed its index; with no profiles, no thread starts.
            for (int i = 0; i < m_Profiles.Length; i++)
            {
                Thread thread = new Thread(new ParameterizedThreadStart(Send));
                thread.Name = "UDP " + m_Profiles[i].ProfileName;
                thread.IsBackground = true;
                thread.Start(i);
            }
        }

        public void Stop()
        {
            m_Running = false;
            // A sender blocked in Monitor.Wait wakes, rechecks m_Running, finds it false and
            // leaves its loop.
            foreach (Queue<byte[]> queue in m_Queues)
                lock (queue) Monitor.PulseAll(queue);
        }

        public void Enqueue(int profile, byte[] packet)
        {
            Queue<byte[]> queue = m_Queues[profile];
            lock (queue)
            {
                // Drops the oldest packets first. With a threshold of 3 and 3 queued, one is
                // dropped before the new one is added, so the count stays 3. The Count > 0 test
                // keeps a threshold of 0 or below from dequeuing an empty queue; such a threshold
                // keeps only the newest packet.
                while (queue.Count >= m_QueueThreshold && queue.Count > 0)
                    queue.Dequeue();
                queue.Enqueue(packet);
                Monitor.Pulse(queue);
            }
        }

        private void Send(object index)
        {
            UDPConnectionProfile profile = m_Profiles[(int)index];
            Queue<byte[]> queue = m_Queues[(int)index];
            // A blank or whitespace MulticastGroup falls back to RemoteAddress.
            string address = Methods.IsStringEmpty(profile.MulticastGroup) ? profile.RemoteAddress : profile.MulticastGroup;
            IPEndPoint target = new IPEndPoint(IPAddress.Parse(address), profile.RemotePort);
            // A LocalAddress binds the sending socket to that address with port 0, so the system
            // picks the source port.
            using (UdpClient client = Methods.IsStringEmpty(profile.LocalAddress) ? new UdpClient() : new UdpClient(new IPEndPoint(IPAddress.Parse(profile.LocalAddress), 0)))
            {
                while (m_Running)
                {
                    byte[] packet;
                    lock (queue)
                    {
                        // A loop rather than a single wait, because a wake-up does not guarantee a
                        // packet, e.g. the PulseAll from Stop.
                        while (queue.Count == 0 && m_Running)
                            Monitor.Wait(queue);
                        if (!m_Running)
                            break;
                        packet = queue.Dequeue();
                    }
                    // Sent outside the lock, so Enqueue is never held up by the network.
                    try
                    {
                        client.Send(packet, packet.Length, target);
                        // Counts successful sends across all profiles.
                        Interlocked.Increment(ref m_PacketSendCount);
                    }
                    catch (SocketException ex)
                    {
                        // A failed send is logged, and the thread goes on with the next packet.
                        ExceptionMgr.Publish(ex);
                    }
                }
            }
        }
    }
}
