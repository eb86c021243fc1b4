/*
 * Accepts subscriber connections on a background thread and counts live connections against the
 * configured maximum. Each connection within the limit is passed to the clientAccepted delegate.
 * Whoever owns that connection must call ClientClosed when it ends, or the slot is never freed.
 * startMarketToday is static and is never reset here, so once any instance has started listening
 * it stays signaled.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RENBEMEX.Common;

namespace RENBEMEX.MIS.DeliveryAgent
{
    public delegate void ClientAcceptedEventHandler(Socket socket);

    /// <summary>
    /// The subscribers' TCP listener. startMarketToday is set once it listens; a connection past
    /// the allowed number of subscribers is closed at once.
    /// </summary>
    public class TCPDeliveryServer
    {
        public static ManualResetEvent startMarketToday = new ManualResetEvent(false);

        private TcpListener m_Listener;
        private int m_MaxAllowedSubscribers;
        private ClientAcceptedEventHandler m_ClientAccepted;
        private int m_CurrentConnections;
        /// <summary>
        /// Volatile, so the accept thread sees the false that Stop writes.
        /// </summary>
        private volatile bool m_Running;

        public TCPDeliveryServer(string localIp, int localPort, int maxAllowedSubscribers, ClientAcceptedEventHandler clientAccepted)
        {
            m_Listener = new TcpListener(IPAddress.Parse(localIp), localPort);
            m_MaxAllowedSubscribers = maxAllowedSubscribers;
            m_ClientAccepted = clientAccepted;
        }

        public int CurrentConnections
        {
            get { return m_CurrentConnections; }
        }

        public void Start()
        {
            m_Listener.Start();
            m_Running = true;
            Notifier.Notify("Listening for subscribers on " + m_Listener.LocalEndpoint);
            // Signaled only after m_Listener.Start succeeds. If the address is already in use,
            // Start throws and the event stays unsignaled.
            startMarketToday.Set();
            Thread thread = new Thread(new ThreadStart(Accept));
            thread.Name = "TCPDeliveryServer";
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            m_Running = false;
            // Stopping the listener makes a blocked AcceptSocket throw. The loop then finds
            // m_Running false, skips logging and exits.
            m_Listener.Stop();
        }

        /// <summary>
        /// Called once for every accepted connection that has ended.
        /// </summary>
        public void ClientClosed()
        {
            Interlocked.Decrement(ref m_CurrentConnections);
        }

        private void Accept()
        {
            while (m_Running)
            {
                Socket socket;
                try
                {
                    socket = m_Listener.AcceptSocket();
                }
                catch (Exception ex)
                {
                    // Accept errors while running are logged and the loop keeps accepting.
                    if (m_Running)
                        ExceptionMgr.Publish(ex);
                    continue;
                }
                // Increments first, then checks. With a maximum of 2 and two connections live, a
                // third raises the count to 3, is counted back down to 2 and is closed. A maximum
                // of 0 refuses every connection.
                if (Interlocked.Increment(ref m_CurrentConnections) > m_MaxAllowedSubscribers)
                {
                    Interlocked.Decrement(ref m_CurrentConnections);
                    Notifier.Notify("Connection from " + socket.RemoteEndPoint + " closed : TCPMaxAllowedSubscribers " + m_MaxAllowedSubscribers + " reached");
                    socket.Close();
                    continue;
                }
                // Runs on the accept thread, so the next connection is accepted only after the
                // handler returns.
                m_ClientAccepted(socket);
            }
        }
    }
}
