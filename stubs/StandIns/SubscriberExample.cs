using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace StandIns
{
    /// <summary>
    /// A subscriber of the console's TCP port: logs in with a dealer id (and password), asks for
    /// UDP delivery or info subscriptions if told, subscribes the scrips given and prints every
    /// packet it receives.
    /// </summary>
    public static class SubscriberExample
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: subscriber DEALER [-p PASSWORD] [-udp] [-info SEG:TOKEN] [SEG:TOKEN ...]");
                return 2;
            }
            string host = Environment.GetEnvironmentVariable("MIS_HOST") ?? "127.0.0.1";
            int port = int.Parse(Environment.GetEnvironmentVariable("MIS_PORT") ?? "7001");
            using (TcpClient client = new TcpClient(host, port))
            {
                NetworkStream stream = client.GetStream();
                string password = "";
                for (int i = 1; i < args.Length; i++)
                    if (args[i] == "-p")
                        password = args[++i];
                Send(stream, MISPacket.Login, 0, 0, Encoding.ASCII.GetBytes(args[0] + "\0" + password));
                for (int i = 1; i < args.Length; i++)
                {
                    if (args[i] == "-p")
                        i++;
                    else if (args[i] == "-udp")
                        Send(stream, MISPacket.UDPAlive, 0, 0, null);
                    else if (args[i] == "-info")
                        Send(stream, MISPacket.InfoSubscribe, Segment(args[++i]), Token(args[i]), null);
                    else
                        Send(stream, MISPacket.Subscribe, Segment(args[i]), Token(args[i]), null);
                }
                try
                {
                    MISPacket packet;
                    while ((packet = MISPacket.ReadFrom(stream)) != null)
                        Console.WriteLine("received TransCode " + packet.TransCode + " " + packet.ScripKey + " TimeStamp " + packet.TimeStamp + " : " + Encoding.ASCII.GetString(packet.Data));
                }
                catch (IOException)
                {
                }
                Console.WriteLine("connection closed");
            }
            return 0;
        }

        private static int Segment(string key)
        {
            return int.Parse(key.Split(':')[0]);
        }

        private static int Token(string key)
        {
            return int.Parse(key.Split(':')[1]);
        }

        private static void Send(NetworkStream stream, short transCode, int segment, int token, byte[] data)
        {
            byte[] bytes = new MISPacket(transCode, segment, token, 0, data).ToBytes();
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
