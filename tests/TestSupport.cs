/*
 * Helpers for tests that run a distribution server on loopback and talk to it as a subscriber.
 * FreePort picks a port, and Distribution builds a config that points the TCP listener and one UDP
 * profile at 127.0.0.1. Connect, Send and Receive then exchange MISPacket frames over the TCP
 * stream, and LoginClosed combines Send and Receive to tell whether a login was refused by
 * disconnect. WaitFor polls for asynchronous outcomes, and CloseMessageBoxes lets UI code that
 * shows dialogs run without blocking a test.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RENBEMEX.Common;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RENBEMEX.MIS.UI.Tests
{
    /// <summary>
    /// Loopback ports, waits, subscriber clients and a closer for message boxes.
    /// </summary>
    public static class TestSupport
    {
        public static int FreePort()
        {
            // Port 0 makes the OS assign a free ephemeral port; the listener is stopped before
            // returning so the test's server can bind that port itself.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            // The condition is checked before the deadline, so if it is already true the method
            // returns at once; with the default 5000 ms and 20 ms sleeps it is polled about 250
            // times.
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        public static DistributionConfig Distribution(FeedHandlerType type, int tcpPort, int udpPort)
        {
            DistributionConfig config = new DistributionConfig();
            config.DistributorType = type;
            config.TCPLocalIp = "127.0.0.1";
            config.TCPLocalPort = tcpPort;
            config.TCPMaxAllowedSubscribers = 10;
            UDPConnectionProfile profile = new UDPConnectionProfile();
            profile.ProfileName = "Test";
            profile.RemoteAddress = "127.0.0.1";
            profile.RemotePort = udpPort;
            profile.LocalAddress = "127.0.0.1";
            // The profile subscribes to segment 1 only.
            profile.SegmentId.Add(1);
            config.UDPConnectionProfileList.Add(profile);
            return config;
        }

        public static TcpClient Connect(int port)
        {
            TcpClient client = new TcpClient("127.0.0.1", port);
            // A 5000 ms receive timeout stops a missing reply from blocking Receive forever; the
            // read then fails with an IOException.
            client.ReceiveTimeout = 5000;
            return client;
        }

        public static void Send(TcpClient client, short transCode, int segment, int token, string data = "")
        {
            // The timestamp is always 0 here, so use Packet when one is needed; Encoding.ASCII
            // turns non-ASCII characters into '?'.
            byte[] bytes = new MISPacket(transCode, segment, token, 0, Encoding.ASCII.GetBytes(data)).ToBytes();
            client.GetStream().Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The next packet, or null once the server has closed the connection.
        /// </summary>
        public static MISPacket Receive(TcpClient client)
        {
            return MISPacket.ReadFrom(client.GetStream());
        }

        /// <summary>
        /// True when the server closes the connection after this login, rather than answering it.
        /// </summary>
        public static bool LoginClosed(TcpClient client, string login)
        {
            try
            {
                Send(client, MISPacket.Login, 0, 0, login);
                return Receive(client) == null;
            }
            catch (System.IO.IOException)
            {
                // An IOException from the write or the read, such as a reset connection or the
                // receive timeout, is also reported as closed.
                return true;
            }
        }

        public static MISPacket Packet(short transCode, int segment, int token, int timeStamp, string data = "")
        {
            return new MISPacket(transCode, segment, token, timeStamp, Encoding.ASCII.GetBytes(data));
        }

        /// <summary>
        /// Runs the action on this thread while a timer closes every message box it opens; gives
        /// the captions of the boxes closed.
        /// </summary>
        public static ArrayList CloseMessageBoxes(Action action)
        {
            ArrayList closed = new ArrayList();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                // A Forms timer ticks on this thread's message loop, so it fires only while the
                // action is pumping messages, for example inside a modal dialog.
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.GetType().Name.Contains("MessageBox") && form.Visible)
                        {
                            closed.Add(form.Text);
                            form.Close();
                            // Only one form is closed per tick, because closing a form changes
                            // Application.OpenForms while it is being enumerated.
                            break;
                        }
                };
                timer.Start();
                action();
            }
            return closed;
        }
    }
}
