/*
 * Holds an event's unsigned start and end values and an integer shop link.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class EventData
    {
        public ulong start;
        public ulong end;
        public int shopLink;

        public EventData()
        {
        }
    }
}
