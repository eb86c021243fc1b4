/*
 * Binds a UDP socket on loopback, then prints every received datagram's parsed packet fields
 * forever.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;

namespace StandIns
{
    /// <summary>
    /// A receiver of the UDP broadcast: prints each datagram's packet.
    /// </summary>
    public static class UDPListener
    {
        public static int Run(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7200;
            using (UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
            {
                Console.WriteLine("listening for UDP on " + client.Client.LocalEndPoint);
                IPEndPoint from = null;
                while (true)
                {
                    MISPacket packet = MISPacket.Parse(client.Receive(ref from));
                    Console.WriteLine("UDP TransCode " + packet.TransCode + " " + packet.ScripKey + " TimeStamp " + packet.TimeStamp + " : " + Encoding.ASCII.GetString(packet.Data));
                }
            }
        }
    }
}
