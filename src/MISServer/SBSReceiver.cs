/*
 * Pulls packets from an upstream server over TCP on a background thread. Each pass of the loop
 * connects, sends a Login packet and then a Subscribe packet with segment 0, token 0 and no data.
 * It then reads whole packets until the stream ends. When a session ends or fails, the client is
 * closed and the thread waits ReconnectMilliseconds before the next attempt. Stop clears m_Running
 * and closes the current client. This makes a blocked read throw, and because m_Running is already
 * false the exception is not logged.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RENBEMEX.Common;
using RENBEMEX.Common.Events;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace RENBEMEX.ODIN.MISServer.Left
{
    /// <summary>
    /// SBS mode: a subscriber of an MIS (or another SBS) that logs in as "SBS" + ID, subscribes
    /// everything and reconnects every few seconds while the link is down.
    /// </summary>
    public class SBSReceiver
    {
        private const int ReconnectMilliseconds = 3000;

        private TCPConfig m_Config;
        private string m_DealerId;
        private PacketReceivedEventHandler m_Handler;
        private volatile bool m_Running;
        /// <summary>
        /// The client is replaced on every connect attempt. Stop copies it once into a local, so it
        /// closes the client that is current at that moment.
        /// </summary>
        private TcpClient m_Client;

        public SBSReceiver(TCPConfig config, int id, PacketReceivedEventHandler handler)
        {
            m_Config = config;
            // For an id of 3 the login name is "SBS3".
            m_DealerId = "SBS" + id;
            m_Handler = handler;
        }

        public void Start()
        {
            m_Running = true;
            Thread thread = new Thread(new ThreadStart(Receive));
            thread.Name = "SBSReceiver";
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            m_Running = false;
            TcpClient client = m_Client;
            if (client != null)
                client.Close();
        }

        private void Receive()
        {
            while (m_Running)
            {
                try
                {
                    m_Client = new TcpClient();
                    m_Client.Connect(m_Config.IPAddress, m_Config.Port);
                    NetworkStream stream = m_Client.GetStream();
                    Notifier.Notify("Connected to " + m_Config.IPAddress + ":" + m_Config.Port + " as " + m_DealerId);
                    // The login data is the dealer id, one NUL byte, then the password.
                    byte[] login = new MISPacket(MISPacket.Login, 0, 0, 0, Encoding.ASCII.GetBytes(m_DealerId + "\0" + Constants.ConstantsObj.MIS_PASSWORD)).ToBytes();
                    byte[] subscribe = new MISPacket(MISPacket.Subscribe, 0, 0, 0, null).ToBytes();
                    stream.Write(login, 0, login.Length);
                    stream.Write(subscribe, 0, subscribe.Length);
                    MISPacket packet;
                    // ReadFrom returns null when the server closes the connection, even partway
                    // through a packet. The partial packet is dropped and the session ends
                    // normally.
                    while ((packet = MISPacket.ReadFrom(stream)) != null)
                        m_Handler(packet.ToBytes());
                    Notifier.Notify("Disconnected from " + m_Config.IPAddress + ":" + m_Config.Port);
                }
                catch (Exception ex)
                {
                    if (m_Running)
                        Notifier.Notify("SBS link to " + m_Config.IPAddress + ":" + m_Config.Port + " down : " + ex.Message);
                }
                finally
                {
                    // The client is closed on every pass, so each attempt starts with a new
                    // TcpClient.
                    m_Client.Close();
                }
                // Once stopped, the thread skips the pause and exits at the loop check.
                if (m_Running)
                    Thread.Sleep(ReconnectMilliseconds);
            }
        }
    }
}
