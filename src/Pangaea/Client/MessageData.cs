namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// A startup message: an image shown at most count times, closed as clickType says.
    /// </summary>
    public class MessageData
    {
        public string id;
        public int count;
        public string img;
        public MessageClickType clickType;
    }
}
