/*
 * Socket message with a type id, JSON and string forms, and attachable acknowledgements.
 */
using Obbetro;
namespace Pelsara.Obbetro.Messages
{
    public interface ISocketMessage
    {
        int MessageTypeID { get; }
        JSONObject AsJson { get; }
        string AsString { get; }
        void AddAcknowledgement(MessageAcknowledgement ack);
    }
}
