using System;
using System.Threading;

namespace Stubs.Server
{
    /// <summary>
    /// Options: --port N (HTTP and websocket, default 4321), --ping-interval SECONDS (default 25),
    /// --data DIR (default the data folder beside the program).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 4321;
            double pingInterval = 25;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--ping-interval": pingInterval = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--data": data = args[i + 1]; break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            var server = new GameServer(data) { PingInterval = TimeSpan.FromSeconds(pingInterval) };
            server.Start(port);
            Console.WriteLine("Server listening on http://127.0.0.1:{0}/ and ws://127.0.0.1:{0}/obbetro/", port);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
