using System;
using System.IO;
using System.Messaging;
using System.Text;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace StandIns
{
    /// <summary>
    /// Stand-in for the exchange feed: sends the packets of a text file to the MSMQ queue, one
    /// message (byte[], binary formatter) a packet. A line is "transcode segment token timestamp
    /// text"; the text is the packet's data, and lines starting with # are skipped.
    /// </summary>
    public static class FeedStandIn
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: feed FILE [QUEUEPATH]");
                return 2;
            }
            string path = args.Length > 1 ? args[1] : @".\private$\misfeed";
            if (!MessageQueue.Exists(path))
                MessageQueue.Create(path);
            int sent = 0;
            using (MessageQueue queue = new MessageQueue(path))
            {
                queue.Formatter = new BinaryMessageFormatter();
                foreach (string line in File.ReadAllLines(args[0]))
                {
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                        continue;
                    string[] fields = line.Trim().Split(new char[] { ' ', '\t' }, 5, StringSplitOptions.RemoveEmptyEntries);
                    MISPacket packet = new MISPacket(short.Parse(fields[0]), int.Parse(fields[1]), int.Parse(fields[2]), int.Parse(fields[3]),
                        Encoding.ASCII.GetBytes(fields.Length > 4 ? fields[4] : ""));
                    queue.Send(packet.ToBytes());
                    sent++;
                }
            }
            Console.WriteLine("sent " + sent + " packets to " + path);
            return 0;
        }
    }
}
