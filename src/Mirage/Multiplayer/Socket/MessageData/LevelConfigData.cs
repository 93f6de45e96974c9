/*
 * Holds the experience required and the base HP for one level entry.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class LevelConfigData
    {
        public int expRequired;
        public int baseHP;

        public LevelConfigData()
        {
        }
    }
}
