using System;

namespace RENBEMEX.MIS.DeliveryAgent
{
    /// <summary>
    /// The batch waiting on the socket: its packets and bytes.
    /// </summary>
    public class ReplyQueue
    {
        public int Count;
        public long Size;
    }

    /// <summary>
    /// The asynchronous send under way.
    /// </summary>
    public class SocketAsyncStatus
    {
        public long BytesProcessed;
        public long BytesRemaining;
        public bool AsyncStatusCompleted = true;
        public IAsyncResult AsyncResult;
    }

    /// <summary>
    /// What one subscriber socket has done: bytes, sends, blocked sends (a send asked for while
    /// the last one was unfinished) and the last batch sent (packets, bytes, milliseconds).
    /// </summary>
    public class DeliveryClientStatistics
    {
        public long TotalByteRecv;
        public long TotalByteSend;
        public long BlockCount;
        public long SendCount;
        public ReplyQueue ClientReplyQueue = new ReplyQueue();
        public SocketAsyncStatus SendSocketAsyncStatus = new SocketAsyncStatus();
        public int LastCount;
        public long LastSize;
        public long LastElapsedTime;
    }
}
