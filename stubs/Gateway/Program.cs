// Stand-in for the messaging gateway, which can't be had here: the REST service behind
// Drarodor.Rest.RalsaLiaClient (login, password change, sender MSISDNs, templates per user,
// messages with a status per recipient, contact folder paging). It serves the contract that the
// client code implies, on http://127.0.0.1:PORT/rest, keeping its state in memory from a data
// file of users (gateway-data.json). Point the add-in at it with ACTIVE_CONNECTION =
// http://127.0.0.1:PORT (see README.md at the root of the project).
//
//   mono stubs/Gateway/bin/Debug/net48/Gateway.exe [PORT [DATAFILE]]
//
// PORT defaults to 18080, DATAFILE to gateway-data.json beside the program.
using System;
using System.Globalization;
using System.Threading;

namespace Gateway
{
    public static class Program
    {
        public const int DefaultPort = 18080;

        public static int Main(string[] args)
        {
            if (args.Length > 2 || (args.Length > 0 && (args[0] == "-h" || args[0] == "--help")))
            {
                Console.Error.WriteLine("usage: Gateway.exe [PORT [DATAFILE]]   (default " + DefaultPort + " and gateway-data.json beside the program)");
                return 2;
            }
            int port = DefaultPort;
            if (args.Length > 0 && (!int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("Gateway: bad port [" + args[0] + "]");
                return 2;
            }
            string dataFile = args.Length > 1 ? args[1] : GatewayData.SampleFile;

            GatewayServer server;
            try
            {
                server = new GatewayServer(port, dataFile);
                server.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Gateway: " + e.Message);
                return 1;
            }

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            Console.WriteLine("Gateway stand-in on " + server.BaseUrl + "/rest with the users of " + dataFile + " (Ctrl+C stops it)");
            Console.Out.Flush();
            stop.WaitOne();
            server.Stop();
            Console.WriteLine("Gateway stopped");
            return 0;
        }
    }
}
