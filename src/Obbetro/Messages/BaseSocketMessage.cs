using Obbetro;

namespace Pelsara.Obbetro.Messages
{
    /// <summary>
    /// A message to the server: its type id and its payload, data (null for none).
    /// </summary>
    public abstract class BaseSocketMessage : ISocketMessage
    {
        protected JSONObject data;
        private MessageAcknowledgement acknowledgement;

        public abstract int MessageTypeID { get; }

        public JSONObject AsJson { get { return data; } }

        public string AsString { get { return data == null ? "null" : data.ToString(); } }

        public void AddAcknowledgement(MessageAcknowledgement ack)
        {
            acknowledgement = ack;
        }
    }
}
