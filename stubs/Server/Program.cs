// Game server stand-in: the entry point, reading the options and running the server until stopped.
using System;
using System.Threading;

namespace Stubs.Server
{
    /// <summary>
    /// Options: --port N (HTTP and websocket, default 4321), --ping-interval SECONDS (default 25),
    /// --data DIR (default the data folder beside the program), --linked NAME (that service user
    /// has the accounts of data/linked.json; repeatable), --maintenance (everything answers 503),
    /// --obsolete-build (a session start is refused as from an obsolete build), --maintenance-in
    /// MINUTES (the startup data announces an hour's maintenance starting then), --quest-progress
    /// OBJECTIVE=N (new accounts' quests of that objective start with that progress; repeatable).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 4321;
            double pingInterval = 25;
            string data = null;
            bool maintenance = false, obsolete = false;
            DateTime? planned = null;
            var linked = new System.Collections.Generic.List<string>();
            var questProgress = new System.Collections.Generic.Dictionary<string, int>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--ping-interval": pingInterval = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--data": data = args[++i]; break;
                    case "--linked": linked.Add(args[++i]); break;
                    case "--maintenance": maintenance = true; break;
                    case "--obsolete-build": obsolete = true; break;
                    case "--maintenance-in": planned = DateTime.UtcNow.AddMinutes(double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "--quest-progress": var pair = args[++i].Split('='); questProgress[pair[0]] = int.Parse(pair[1]); break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            var server = new GameServer(data) { PingInterval = TimeSpan.FromSeconds(pingInterval), Maintenance = maintenance, ObsoleteBuild = obsolete, PlannedMaintenance = planned };
            server.LinkedUsers.UnionWith(linked);
            foreach (var pair in questProgress)
                server.StartingQuestProgress[pair.Key] = pair.Value;
            server.Start(port);
            Console.WriteLine("Server listening on http://127.0.0.1:{0}/ and ws://127.0.0.1:{0}/obbetro/", port);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
