using System;
using Obbetro;

namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// An Obbetro environment that also names the PlayerPrefs key of its login credentials. The
    /// account routes are served on the same host and port as the socket.
    /// </summary>
    [Serializable]
    public class PangaeaEnvironment : ObbetroEnvironment
    {
        public string CredentialsStorageKey;

        public string GetWebSocketURL()
        {
            return GetFormattedURL();
        }

        /// <summary>
        /// For example "http://127.0.0.1:4321/".
        /// </summary>
        public string GetApiURL()
        {
            return string.Format("http://{0}:{1}/", Url, Port);
        }
    }
}
