/*
 * Loads the application's XML configuration into plain field holders: TCP endpoints, MSMQ queue
 * descriptions, database attributes, distribution settings and UDP profiles. ReadXML walks down
 * from the root element. It reads Mode and ID as element text and the other settings as
 * attributes, through private helpers that throw an XmlException naming any required element that
 * is missing. The static Instance and ApplicationStartupMode are set only after the whole document
 * has been read, so a read that throws leaves them as they were. Instance fields assigned before
 * the throw keep their new values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RENBEMEX.Common
{
    public class TCPConfig
    {
        /// <summary>
        /// Starts empty; ReadTCP overwrites it with the attribute value, which is also empty when
        /// the attribute is absent.
        /// </summary>
        public string IPAddress = "";
        public int Port;
    }

    /// <summary>
    /// An MSMQ queue: its path and the formatter of its message bodies (Binary, XML or ActiveX).
    /// </summary>
    public class MSMQConfig
    {
        public string Path = "";
        public string Format = "Binary";
    }

    public class DatabaseConfig
    {
        public string Database = "";
        public string DBServer = "";
        public string UserId = "";
    }

    public class ReceiverConfig
    {
        public TCPConfig TCPConfiguration = new TCPConfig();
        public MSMQConfig MSMQConfiguration = new MSMQConfig();
        /// <summary>
        /// Declared as object, but ReadXML stores the TCPConfig returned by ReadTCP here, so
        /// readers must cast it to TCPConfig.
        /// </summary>
        public object OMSConfiguration = new TCPConfig();
        public DatabaseConfig DatabaseConfiguration = new DatabaseConfig();
    }

    public class UDPConnectionProfile
    {
        public string ProfileName = "";
        public string RemoteAddress = "";
        public int RemotePort;
        public string MulticastGroup = "";
        public string LocalAddress = "";
        /// <summary>
        /// Filled by ReadXML from a comma-separated attribute: "1, 2,,5" gives 1, 2 and 5, because
        /// empty entries are dropped and each entry is trimmed.
        /// </summary>
        public IList<int> SegmentId = new List<int>();
    }

    public class DistributionConfig
    {
        public string TCPIPToNotifyOMS = "";
        public int TCPPortToNotifyOMS;
        public FeedHandlerType DistributorType = FeedHandlerType.NonUses;
        public string TCPLocalIp = "";
        public int TCPLocalPort;
        public bool TCPCompressData;
        public int TCPMaxAllowedSubscribers;
        public bool UDPCompressData;
        /// <summary>
        /// Holds UDPConnectionProfile objects. Their order fixes the profile index that
        /// UDPDeliveryServer uses for its queues and threads.
        /// </summary>
        public IList UDPConnectionProfileList = new ArrayList();
    }

    /// <summary>
    /// MISDlls\Config.xml: the startup mode and the receiver, recovery and distribution settings.
    /// </summary>
    public class AppConfig
    {
        public static AppConfig Instance;
        public static StartUpMode ApplicationStartupMode;

        public StartUpMode Mode;
        public int ID;
        public ReceiverConfig ReceiverConfig = new ReceiverConfig();
        public MSMQConfig RecoveryConfig = new MSMQConfig();
        public DistributionConfig DistributionConfig = new DistributionConfig();

        public void ReadXML(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlElement root = doc.DocumentElement;

            // Text trims the element, so " SBS " parses. Enum.Parse is case sensitive and throws
            // ArgumentException on an unknown name such as "sbs".
            Mode = (StartUpMode)Enum.Parse(typeof(StartUpMode), Text(root, "Mode"));
            // ID is required: unlike Int, an empty value does not default to 0 but makes int.Parse
            // throw FormatException.
            ID = int.Parse(Text(root, "ID"));

            XmlElement receiver = (XmlElement)root.SelectSingleNode("ReceiverConfig");
            ReceiverConfig.TCPConfiguration = ReadTCP(receiver, "TCPConfiguration");
            ReceiverConfig.MSMQConfiguration = ReadMSMQ(receiver, "MSMQConfiguration");
            ReceiverConfig.OMSConfiguration = ReadTCP(receiver, "OMSConfiguration");
            XmlElement db = Element(receiver, "DatabaseConfiguration");
            // GetAttribute returns an empty string for an absent attribute, so any of these may
            // end up empty without error.
            ReceiverConfig.DatabaseConfiguration.Database = db.GetAttribute("Database");
            ReceiverConfig.DatabaseConfiguration.DBServer = db.GetAttribute("DBServer");
            ReceiverConfig.DatabaseConfiguration.UserId = db.GetAttribute("UserId");

            RecoveryConfig = ReadMSMQ(root, "RecoveryConfig");

            XmlElement dist = Element(root, "DistributionConfig");
            DistributionConfig.TCPIPToNotifyOMS = dist.GetAttribute("TCPIPToNotifyOMS");
            DistributionConfig.TCPPortToNotifyOMS = Int(dist, "TCPPortToNotifyOMS");
            // An absent DistributorType attribute yields an empty string, which Enum.Parse
            // rejects, so this attribute is required even though the numeric ones are not.
            DistributionConfig.DistributorType = (FeedHandlerType)Enum.Parse(typeof(FeedHandlerType), dist.GetAttribute("DistributorType"));
            DistributionConfig.TCPLocalIp = dist.GetAttribute("TCPLocalIp");
            DistributionConfig.TCPLocalPort = Int(dist, "TCPLocalPort");
            // Only the exact lowercase "true" enables compression; "True" or "1" read as false.
            DistributionConfig.TCPCompressData = dist.GetAttribute("TCPCompressData") == "true";
            DistributionConfig.TCPMaxAllowedSubscribers = Int(dist, "TCPMaxAllowedSubscribers");
            DistributionConfig.UDPCompressData = dist.GetAttribute("UDPCompressData") == "true";
            // A fresh list, so reading a second time replaces the profiles instead of appending to
            // the earlier ones.
            DistributionConfig.UDPConnectionProfileList = new ArrayList();
            // SelectNodes with a bare name returns the direct child elements of that name in
            // document order.
            foreach (XmlElement p in dist.SelectNodes("UDPConnectionProfile"))
            {
                UDPConnectionProfile profile = new UDPConnectionProfile();
                profile.ProfileName = p.GetAttribute("ProfileName");
                profile.RemoteAddress = p.GetAttribute("RemoteAddress");
                profile.RemotePort = Int(p, "RemotePort");
                profile.MulticastGroup = p.GetAttribute("MulticastGroup");
                profile.LocalAddress = p.GetAttribute("LocalAddress");
                foreach (string segment in p.GetAttribute("SegmentId").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    profile.SegmentId.Add(int.Parse(segment.Trim()));
                DistributionConfig.UDPConnectionProfileList.Add(profile);
            }

            // Published last, so other code sees Instance only once every section has been read.
            Instance = this;
            ApplicationStartupMode = Mode;
        }

        private static string Text(XmlElement parent, string name)
        {
            return Element(parent, name).InnerText.Trim();
        }

        /// <summary>
        /// A bare name is a relative path matching child elements; when several children share the
        /// name, the first one wins.
        /// </summary>
        private static XmlElement Element(XmlElement parent, string name)
        {
            XmlElement element = (XmlElement)parent.SelectSingleNode(name);
            if (element == null)
                throw new XmlException(name + " missing in " + parent.Name);
            return element;
        }

        /// <summary>
        /// An absent or empty attribute gives 0, e.g. Port="" reads as 0. A non-numeric value such
        /// as "80a" throws FormatException.
        /// </summary>
        private static int Int(XmlElement element, string name)
        {
            string value = element.GetAttribute(name);
            return value.Length == 0 ? 0 : int.Parse(value);
        }

        private static TCPConfig ReadTCP(XmlElement parent, string name)
        {
            XmlElement element = Element(parent, name);
            TCPConfig config = new TCPConfig();
            config.IPAddress = element.GetAttribute("IPAddress");
            config.Port = Int(element, "Port");
            return config;
        }

        private static MSMQConfig ReadMSMQ(XmlElement parent, string name)
        {
            XmlElement element = Element(parent, name);
            MSMQConfig config = new MSMQConfig();
            config.Path = element.GetAttribute("Path");
            // An absent Format attribute gives an empty string: the "Binary" default of the new
            // object is overwritten here.
            config.Format = element.GetAttribute("Format");
            return config;
        }
    }
}
