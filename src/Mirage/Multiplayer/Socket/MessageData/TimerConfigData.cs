/*
 * Holds three unsigned time values: current, rank reset and quest reset.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class TimerConfigData
    {
        public ulong current;
        public ulong rankReset;
        public ulong questReset;

        public TimerConfigData()
        {
        }
    }
}
