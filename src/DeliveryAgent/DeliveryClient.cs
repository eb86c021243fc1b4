/*
 * Sends each batch of packets as one concatenated buffer with Socket.BeginSend, and allows at most
 * one send per client at a time. Send holds m_SendLock while it waits on m_SendDone. That event is
 * reset when a send starts and set by Finish when the send completes or fails. The callback Sent
 * runs on an I/O completion thread, resends the remainder after a partial send and updates the
 * shared statistics. A failure is kept in m_SendError and thrown by every later Send.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace RENBEMEX.MIS.DeliveryAgent
{
    /// <summary>
    /// Sends batches of packets on a subscriber socket, one asynchronous send at a time, and
    /// keeps its statistics.
    /// </summary>
    public class DeliveryClient
    {
        private Socket m_Socket;
        private DeliveryClientStatistics m_Statistics = new DeliveryClientStatistics();
        /// <summary>
        /// Created signaled, so the first Send starts at once.
        /// </summary>
        private ManualResetEvent m_SendDone = new ManualResetEvent(true);
        /// <summary>
        /// Serializes callers, so two threads cannot both find m_SendDone signaled and start
        /// overlapping sends on the socket.
        /// </summary>
        private object m_SendLock = new object();
        private Stopwatch m_Stopwatch = new Stopwatch();
        private Exception m_SendError;

        public DeliveryClient(Socket socket)
        {
            m_Socket = socket;
        }

        public DeliveryClientStatistics Statistics
        {
            get { return m_Statistics; }
        }

        /// <summary>
        /// Waits for the send under way (counted as a block), then starts sending the batch.
        /// Throws once a send has failed.
        /// </summary>
        public void Send(List<byte[]> batch)
        {
            lock (m_SendLock)
            {
                // A zero timeout only tests the event. A send is counted as blocked only when the
                // previous one is still running.
                if (!m_SendDone.WaitOne(0))
                {
                    Interlocked.Increment(ref m_Statistics.BlockCount);
                    // Waits without a timeout while holding m_SendLock, so other callers queue up
                    // behind this one.
                    m_SendDone.WaitOne();
                }
                if (m_SendError != null)
                    throw m_SendError;

                // Concatenates the packets in order: packets of 3 and 5 bytes give an 8-byte
                // buffer, with the second packet at offset 3. An empty batch still starts a
                // zero-byte send.
                int size = 0;
                foreach (byte[] packet in batch)
                    size += packet.Length;
                byte[] buffer = new byte[size];
                int offset = 0;
                foreach (byte[] packet in batch)
                {
                    Buffer.BlockCopy(packet, 0, buffer, offset, packet.Length);
                    offset += packet.Length;
                }

                m_Statistics.ClientReplyQueue.Count = batch.Count;
                m_Statistics.ClientReplyQueue.Size = size;
                m_Statistics.SendSocketAsyncStatus.BytesProcessed = 0;
                m_Statistics.SendSocketAsyncStatus.BytesRemaining = size;
                m_Statistics.SendSocketAsyncStatus.AsyncStatusCompleted = false;
                // Reset before BeginSend, because the callback may run and call Set before
                // BeginSend returns. A reset after it would erase that completion and leave the
                // next Send waiting forever.
                m_SendDone.Reset();
                m_Stopwatch.Reset();
                m_Stopwatch.Start();
                BeginSend(buffer, 0);
            }
        }

        private void BeginSend(byte[] buffer, int offset)
        {
            try
            {
                // The buffer travels as the async state, so Sent can resume from it after a
                // partial send.
                m_Statistics.SendSocketAsyncStatus.AsyncResult = m_Socket.BeginSend(buffer, offset, buffer.Length - offset, SocketFlags.None, new AsyncCallback(Sent), buffer);
            }
            catch (Exception ex)
            {
                Finish(ex);
            }
        }

        private void Sent(IAsyncResult result)
        {
            byte[] buffer = (byte[])result.AsyncState;
            try
            {
                int sent = m_Socket.EndSend(result);
                SocketAsyncStatus status = m_Statistics.SendSocketAsyncStatus;
                status.BytesProcessed += sent;
                status.BytesRemaining -= sent;
                Interlocked.Add(ref m_Statistics.TotalByteSend, sent);
                // Partial send: with an 8-byte buffer and EndSend returning 5, BytesProcessed
                // becomes 5 and BytesRemaining 3, and BeginSend resends from offset 5 for the last
                // 3 bytes.
                if (status.BytesRemaining > 0)
                {
                    BeginSend(buffer, (int)status.BytesProcessed);
                    return;
                }
                Interlocked.Increment(ref m_Statistics.SendCount);
                // Read before Finish, which zeroes ClientReplyQueue.
                m_Statistics.LastCount = m_Statistics.ClientReplyQueue.Count;
                m_Statistics.LastSize = buffer.Length;
                m_Statistics.LastElapsedTime = m_Stopwatch.ElapsedMilliseconds;
                Finish(null);
            }
            catch (Exception ex)
            {
                Finish(ex);
            }
        }

        private void Finish(Exception error)
        {
            // Stored before Set, so a Send released by the event sees the error and throws it.
            m_SendError = error;
            m_Statistics.ClientReplyQueue.Count = 0;
            m_Statistics.ClientReplyQueue.Size = 0;
            m_Statistics.SendSocketAsyncStatus.AsyncStatusCompleted = true;
            m_SendDone.Set();
        }
    }
}
