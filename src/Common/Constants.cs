using System;
using System.IO;
using System.Xml.Serialization;

namespace RENBEMEX.Common
{
    /// <summary>
    /// One entry of the step broadcast list: how many packets a second round robin sends of a
    /// market segment.
    /// </summary>
    public class StepBroadcastIndex
    {
        [XmlAttribute]
        public int MarketSegmentId;
        [XmlAttribute]
        public short StepCount;
    }

    /// <summary>
    /// The switches of MISDlls\Constants.xml. ConstantsObj is read once, from the current
    /// directory, and Save writes every constant back.
    /// </summary>
    public class Constants
    {
        public static Constants ConstantsObj = Load(Environment.CurrentDirectory + "\\MISDlls\\Constants.xml");

        public bool MIS_PASSWORD_PROTECTION;
        public string MIS_PASSWORD = "";
        public bool EnableLogConectionDetails;
        public bool EnableReceivingDetails;
        public bool ROUNDROBIN_Enabled;
        public bool Optimized_Dynamic_Structures;
        public int SEND_RESPONSE_DATA_TCP = 1;
        public bool Enable_Receive_HPC_Bcast;
        public bool Version_Integrated;
        public bool Enable_IPC_Channel;
        public bool Enable_New_Segments;
        public bool Enable_Mini_Touchline;
        public int NormalProfileId;
        public StepBroadcastIndex[] StepBroadcastIndexList = new StepBroadcastIndex[0];

        [XmlIgnore]
        public string ProductVersion = "";
        [XmlIgnore]
        public bool ProductVersionReceived;

        public static Constants Load(string path)
        {
            if (!File.Exists(path))
                return new Constants();
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return (Constants)new XmlSerializer(typeof(Constants)).Deserialize(stream);
            }
        }

        public void Save(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                new XmlSerializer(typeof(Constants)).Serialize(stream, this);
            }
        }
    }
}
