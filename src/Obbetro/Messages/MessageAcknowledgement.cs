namespace Pelsara.Obbetro.Messages
{
    /// <summary>
    /// The server's answer to one sent message: id is the packet id it came in, type its message
    /// type id, code 0 when it was handled, otherwise the error code and message.
    /// </summary>
    public class MessageAcknowledgement
    {
        public int id;
        public int type;
        public int code;
        public string message;
    }
}
