using System;

namespace StandIns
{
    /// <summary>
    /// Picks the stand-in named by the first argument. Ends with Environment.Exit, since the
    /// RabbitMQ provider of System.Messaging leaves a foreground thread running.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Environment.Exit(Run(args));
        }

        private static int Run(string[] args)
        {
            string[] rest = new string[Math.Max(0, args.Length - 1)];
            Array.Copy(args, 1, rest, 0, rest.Length);
            switch (args.Length > 0 ? args[0] : "")
            {
                case "feed": return FeedStandIn.Run(rest);
                case "oms": return OMSStandIn.Run(rest);
                case "subscriber": return SubscriberExample.Run(rest);
                case "udp": return UDPListener.Run(rest);
            }
            Console.Error.WriteLine("usage: StandIns.exe feed FILE [QUEUEPATH] | oms [PORT] | subscriber DEALER [-p PASSWORD] [-udp] [-info SEG:TOKEN] [SEG:TOKEN ...] | udp [PORT]");
            return 2;
        }
    }
}
