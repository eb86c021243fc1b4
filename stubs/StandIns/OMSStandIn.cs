using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace StandIns
{
    /// <summary>
    /// Stand-in for the OMS: a loopback listener that prints every line it is sent.
    /// </summary>
    public static class OMSStandIn
    {
        public static int Run(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7100;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("OMS stand-in listening on " + listener.LocalEndpoint);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        Console.WriteLine("OMS received from " + client.Client.RemoteEndPoint + " : " + line);
                }
            }
        }
    }
}
