// The player's command-line options.
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    public sealed class PlayerOptions
    {
        public RuntimePlatform Platform = RuntimePlatform.Android;
        public string User;
        public string DataPath;
        public bool Debug;
        public string Server;
        public int? Frames;
        public double? Seconds;
        public string CommandsFile;
        public string GameAssembly = "Assembly-CSharp";

        public static PlayerOptions Parse(string[] args)
        {
            var o = new PlayerOptions();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                Func<string> next = () => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value after " + a);
                switch (a)
                {
                    case "--platform": o.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), next(), true); break;
                    case "--user": o.User = next(); break;
                    case "--data": o.DataPath = next(); break;
                    case "--debug": o.Debug = true; break;
                    case "--server": o.Server = next(); break;
                    case "--frames": o.Frames = int.Parse(next(), CultureInfo.InvariantCulture); break;
                    case "--seconds": o.Seconds = double.Parse(next(), CultureInfo.InvariantCulture); break;
                    case "--commands": o.CommandsFile = next(); break;
                    default: throw new ArgumentException("unknown option " + a);
                }
            }
            return o;
        }
    }
}
