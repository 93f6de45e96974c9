/*
 * Holds the startup messages, as MessageData entries, under msgs.
 */
namespace Pelsara.Pangaea.Client
{
    public class MessagesResult
    {
        public MessageData[] msgs;
    }
}
