/*
 * Holds three strings named itunes, google and rewards, with no logic.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class StoreConfigData
    {
        public string itunes;
        public string google;
        public string rewards;

        public StoreConfigData()
        {
        }
    }
}
