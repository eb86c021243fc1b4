using System;
using System.IO;

namespace RENBEMEX.ODIN.MISServer.Left.MISPackets
{
    /// <summary>
    /// One packet as it travels on the feed, in the stores and to subscribers: a 16-byte
    /// little-endian header (TransCode, DataLength, MarketSegmentId, Token, TimeStamp) and
    /// DataLength bytes of data.
    /// </summary>
    public class MISPacket
    {
        public const int HeaderLength = 16;

        public const short MBOMBP = 1;
        public const short DPR = 2;
        public const short BhavCopy = 3;
        public const short News = 4;
        public const short Indices = 5;
        public const short Touchline = 6;
        public const short Version = 7;

        public const short Login = 101;
        public const short Subscribe = 102;
        public const short InfoSubscribe = 103;
        public const short UDPAlive = 104;

        public short TransCode;
        public int MarketSegmentId;
        public int Token;
        public int TimeStamp;
        public byte[] Data;

        public MISPacket(short transCode, int marketSegmentId, int token, int timeStamp, byte[] data)
        {
            TransCode = transCode;
            MarketSegmentId = marketSegmentId;
            Token = token;
            TimeStamp = timeStamp;
            Data = data ?? new byte[0];
        }

        /// <summary>
        /// The data length is read from the header; bytes past it are ignored.
        /// </summary>
        public static MISPacket Parse(byte[] bytes)
        {
            if (bytes == null || bytes.Length < HeaderLength)
                throw new ArgumentException("A packet needs a 16-byte header");
            short length = BitConverter.ToInt16(bytes, 2);
            if (length < 0 || bytes.Length < HeaderLength + length)
                throw new ArgumentException("Packet shorter than its DataLength " + length);
            byte[] data = new byte[length];
            Buffer.BlockCopy(bytes, HeaderLength, data, 0, length);
            return FromHeader(bytes, data);
        }

        /// <summary>
        /// Reads one whole packet off a stream; null once the stream has ended.
        /// </summary>
        public static MISPacket ReadFrom(Stream stream)
        {
            byte[] header = ReadExactly(stream, HeaderLength);
            if (header == null)
                return null;
            byte[] data = ReadExactly(stream, Math.Max((int)BitConverter.ToInt16(header, 2), 0));
            if (data == null)
                return null;
            return FromHeader(header, data);
        }

        private static MISPacket FromHeader(byte[] header, byte[] data)
        {
            return new MISPacket(BitConverter.ToInt16(header, 0), BitConverter.ToInt32(header, 4), BitConverter.ToInt32(header, 8), BitConverter.ToInt32(header, 12), data);
        }

        private static byte[] ReadExactly(Stream stream, int length)
        {
            byte[] buffer = new byte[length];
            int offset = 0;
            while (offset < length)
            {
                int read = stream.Read(buffer, offset, length - offset);
                if (read <= 0)
                    return null;
                offset += read;
            }
            return buffer;
        }

        public byte[] ToBytes()
        {
            byte[] bytes = new byte[HeaderLength + Data.Length];
            BitConverter.GetBytes(TransCode).CopyTo(bytes, 0);
            BitConverter.GetBytes((short)Data.Length).CopyTo(bytes, 2);
            BitConverter.GetBytes(MarketSegmentId).CopyTo(bytes, 4);
            BitConverter.GetBytes(Token).CopyTo(bytes, 8);
            BitConverter.GetBytes(TimeStamp).CopyTo(bytes, 12);
            Buffer.BlockCopy(Data, 0, bytes, HeaderLength, Data.Length);
            return bytes;
        }

        /// <summary>
        /// "segment:token", the key of a scrip in the stores and in subscription lists.
        /// </summary>
        public string ScripKey
        {
            get { return MarketSegmentId + ":" + Token; }
        }

        public bool IsScrip
        {
            get { return TransCode == MBOMBP || TransCode == DPR || TransCode == BhavCopy; }
        }

        /// <summary>
        /// The touchline of an MBOMBP packet: the same header with code 6 and its first 16 data bytes.
        /// </summary>
        public MISPacket ToTouchline()
        {
            byte[] data = new byte[Math.Min(16, Data.Length)];
            Buffer.BlockCopy(Data, 0, data, 0, data.Length);
            return new MISPacket(Touchline, MarketSegmentId, Token, TimeStamp, data);
        }
    }
}
