using System;

namespace RENBEMEX.Common
{
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);

    public class NotificationEventArgs : EventArgs
    {
        private string m_Message;

        public NotificationEventArgs(string message)
        {
            m_Message = message;
        }

        public string Message
        {
            get { return m_Message; }
        }
    }

    /// <summary>
    /// The application log: every message is raised to the Notification subscribers as one line.
    /// </summary>
    public class Notifier
    {
        public static event NotificationEventHandler Notification;

        public static void Notify(string message)
        {
            NotificationEventHandler handler = Notification;
            if (handler != null)
                handler(null, new NotificationEventArgs(DateTime.Now.ToString("HH:mm:ss") + " " + message + Environment.NewLine));
        }
    }

    public class ExceptionMgr
    {
        public static void Publish(Exception ex)
        {
            Notifier.Notify(ex.GetType().Name + " : " + ex.Message);
        }
    }

    public class Methods
    {
        public static bool IsStringEmpty(string value)
        {
            return value == null || value.Trim().Length == 0;
        }
    }
}

namespace RENBEMEX.Common.Events
{
    /// <summary>
    /// Raised by a receiver for every packet it takes off its feed.
    /// </summary>
    public delegate void PacketReceivedEventHandler(byte[] packet);
}
