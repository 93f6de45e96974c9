using Obbetro;

namespace Pelsara.Obbetro
{
    /// <summary>
    /// A message the socket delivered: its type id and its payload.
    /// </summary>
    public class SocketEvent
    {
        public int type { get; private set; }
        public JSONObject data { get; private set; }

        public SocketEvent(int type, JSONObject data)
        {
            this.type = type;
            this.data = data;
        }
    }
}
