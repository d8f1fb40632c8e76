// Licence-server stand-in: the console entry point (usage: LicenceServer [port], default 8085; stops on Ctrl-C).
using System;
using System.Threading;

namespace LicenceServer
{
    internal static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (LicenceServerStandIn.Start(port))
            {
                Console.WriteLine("Licence-server stand-in listening on http://127.0.0.1:" + port + "/ (refuses everything; Ctrl-C stops)");
                stop.Wait();
            }
        }
    }
}
