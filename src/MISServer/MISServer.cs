/*
 * Connects the receiving side to the store and the distributor. The constructor builds one
 * InternalStore and an InfoDistributor that reads from it. Start starts the distributor and then
 * one receiver, chosen by Config.Mode. Each receiver passes raw bytes to OnPacket on its own
 * thread. OnPacket parses the bytes, stores the packet, records the text of a Version packet in
 * the shared Constants object and then distributes the packet, so the packet is already in the
 * store when Distribute is called. Stop stops whichever receiver exists and then the distributor.
 */
using System;
using System.Net.Sockets;
using System.Text;
using RENBEMEX.Common;
using RENBEMEX.MIS.Distributor;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;
using RENBEMEX.ODIN.MISServer.Left.Storage;

namespace RENBEMEX.ODIN.MISServer.Left
{
    /// <summary>
    /// The market information server: receives packets (MSMQ in MIS mode, TCP in SBS mode), keeps
    /// them in the store and hands them to the distributor.
    /// </summary>
    public class MISServer
    {
        private AppConfig m_Config;
        private InternalStore m_Store;
        private InfoDistributor m_InfoDistributor;
        private MSMQReceiver m_MSMQReceiver;
        private SBSReceiver m_SBSReceiver;

        public MISServer(AppConfig config)
        {
            m_Config = config;
            m_Store = new InternalStore();
            m_InfoDistributor = new InfoDistributor(config.DistributionConfig, m_Store);
        }

        public AppConfig Config
        {
            get { return m_Config; }
        }

        public InternalStore Store
        {
            get { return m_Store; }
        }

        public InfoDistributor InfoDistributor
        {
            get { return m_InfoDistributor; }
        }

        public void Start()
        {
            // The distributor is started before either receiver, so it is already running when
            // OnPacket is first called.
            m_InfoDistributor.Start();
            if (m_Config.Mode == StartUpMode.MIS)
            {
                m_MSMQReceiver = new MSMQReceiver(m_Config.ReceiverConfig.MSMQConfiguration, OnPacket);
                m_MSMQReceiver.Start();
                // Only MIS mode tells the OMS, and only after the MSMQ receiver has started.
                // NotifyOMS runs on the calling thread, so Start blocks until the TCP connect
                // succeeds or fails.
                NotifyOMS();
            }
            else
            {
                // The configured ID goes to the receiver, which builds its login name from it.
                m_SBSReceiver = new SBSReceiver(m_Config.ReceiverConfig.TCPConfiguration, m_Config.ID, OnPacket);
                m_SBSReceiver.Start();
            }
        }

        public void Stop()
        {
            // Only the receiver that Start created is non-null. Calling Stop before Start still
            // reaches m_InfoDistributor.Stop.
            if (m_MSMQReceiver != null)
                m_MSMQReceiver.Stop();
            if (m_SBSReceiver != null)
                m_SBSReceiver.Stop();
            m_InfoDistributor.Stop();
        }

        /// <summary>
        /// Tells the OMS where subscribers reach this server; a failure is only logged.
        /// </summary>
        private void NotifyOMS()
        {
            // This cast sits outside the try, so an OMSConfiguration that is not a TCPConfig
            // throws InvalidCastException out of Start instead of being logged.
            TCPConfig oms = (TCPConfig)m_Config.ReceiverConfig.OMSConfiguration;
            try
            {
                using (TcpClient client = new TcpClient(oms.IPAddress, oms.Port))
                {
                    // Sends one ASCII line of the form host:port, followed by a newline, taken
                    // from the distribution settings.
                    byte[] line = Encoding.ASCII.GetBytes(m_Config.DistributionConfig.TCPIPToNotifyOMS + ":" + m_Config.DistributionConfig.TCPPortToNotifyOMS + "\n");
                    client.GetStream().Write(line, 0, line.Length);
                }
                Notifier.Notify("OMS " + oms.IPAddress + ":" + oms.Port + " notified");
            }
            catch (Exception ex)
            {
                Notifier.Notify("OMS " + oms.IPAddress + ":" + oms.Port + " not notified : " + ex.Message);
            }
        }

        /// <summary>
        /// A malformed packet is published and dropped before it reaches the store, so it is
        /// neither counted nor stored. A header shorter than 16 bytes or data shorter than
        /// DataLength makes a packet malformed.
        /// </summary>
        private void OnPacket(byte[] bytes)
        {
            MISPacket packet;
            try
            {
                packet = MISPacket.Parse(bytes);
            }
            catch (ArgumentException ex)
            {
                ExceptionMgr.Publish(ex);
                return;
            }
            if (Constants.ConstantsObj.EnableReceivingDetails)
                Notifier.Notify("Received TransCode " + packet.TransCode + " Segment " + packet.MarketSegmentId + " Token " + packet.Token);
            m_Store.Add(packet);
            // A Version packet is stored and distributed like any other packet. Its data, with
            // trailing NUL padding removed, also becomes the product version shared through
            // Constants.
            if (packet.TransCode == MISPacket.Version)
            {
                Constants.ConstantsObj.ProductVersion = Encoding.ASCII.GetString(packet.Data).TrimEnd('\0');
                Constants.ConstantsObj.ProductVersionReceived = true;
            }
            m_InfoDistributor.Distribute(packet);
        }
    }
}
