using System;
using UnityEngine;

namespace Obbetro
{
    [Serializable]
    public class ObbetroEnvironment
    {
        public const string DEFAULT_KEY = "default";

        public string Key;
        public string Url;
        public string Port;
        public string SSLPort;
        public string Description;

        public ObbetroEnvironment()
        {
            Key = DEFAULT_KEY;
            Url = "";
            Port = "4321";
            SSLPort = "4343";
            Description = "Default";
        }

        public string GetFormattedURL(bool useSSL = false)
        {
            // With the default ports, Url "host" gives scheme ws, port 4321 and path /obbetro/.
            // With SSL it gives scheme wss and port 4343.
            return string.Format("{0}://{1}:{2}/obbetro/", (useSSL ? "wss" : "ws"), Url, (useSSL ? SSLPort : Port));
        }
    }
}
