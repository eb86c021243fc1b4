/*
 * Receives packets from an MSMQ queue on a background thread. Start launches the loop, which
 * creates the queue if it is absent and sets the formatter named in the config. The loop polls
 * with a one-second timeout, so Stop, which only clears m_Running, takes effect within about a
 * second. Each message body is cast to byte[] and handed to the handler on that thread.
 */
using System;
using System.Messaging;
using System.Threading;
using RENBEMEX.Common;
using RENBEMEX.Common.Events;

namespace RENBEMEX.ODIN.MISServer.Left
{
    /// <summary>
    /// MIS mode: takes one packet per message body (byte[]) off the MSMQ queue of the config.
    /// </summary>
    public class MSMQReceiver
    {
        private MSMQConfig m_Config;
        private PacketReceivedEventHandler m_Handler;
        /// <summary>
        /// The field is volatile so the receive thread sees the write made by Stop without a lock.
        /// </summary>
        private volatile bool m_Running;
        private Thread m_Thread;

        public MSMQReceiver(MSMQConfig config, PacketReceivedEventHandler handler)
        {
            m_Config = config;
            m_Handler = handler;
        }

        /// <summary>
        /// Any other format, including null, gives the binary formatter.
        /// </summary>
        public static IMessageFormatter CreateFormatter(string format)
        {
            switch (format)
            {
                // The XML formatter needs the list of body types it may deserialize, and only
                // byte[] is listed.
                case "XML": return new XmlMessageFormatter(new Type[] { typeof(byte[]) });
                case "ActiveX": return new ActiveXMessageFormatter();
                default: return new BinaryMessageFormatter();
            }
        }

        public void Start()
        {
            m_Running = true;
            m_Thread = new Thread(new ThreadStart(Receive));
            m_Thread.Name = "MSMQReceiver";
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        public void Stop()
        {
            m_Running = false;
        }

        private void Receive()
        {
            MessageQueue queue;
            try
            {
                if (!MessageQueue.Exists(m_Config.Path))
                    MessageQueue.Create(m_Config.Path);
                queue = new MessageQueue(m_Config.Path);
                queue.Formatter = CreateFormatter(m_Config.Format);
                Notifier.Notify("Receiving from MSMQ " + m_Config.Path);
            }
            catch (Exception ex)
            {
                ExceptionMgr.Publish(ex);
                return;
            }
            while (m_Running)
            {
                try
                {
                    Message message = queue.Receive(TimeSpan.FromSeconds(1));
                    // The handler runs on this thread, so a slow handler delays the next receive.
                    // A body that is not a byte[] throws InvalidCastException, which the last
                    // catch publishes before the loop continues.
                    m_Handler((byte[])message.Body);
                }
                catch (MessageQueueException ex)
                {
                    // A receive timeout: IOTimeout from MSMQ, "No Message Available" from Mono's provider.
                    if (ex.MessageQueueErrorCode != MessageQueueErrorCode.IOTimeout && ex.Message != "No Message Available")
                    {
                        ExceptionMgr.Publish(ex);
                        // Other queue errors are published and followed by a one-second pause, so
                        // a lasting fault does not spin the loop.
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionMgr.Publish(ex);
                }
            }
            queue.Close();
        }
    }
}
