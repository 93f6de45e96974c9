/*
 * Holds a player's level, experience and base HP as separate fields.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class LevelInfo
    {
        public int level;
        public int experience;
        public int baseHP;

        public LevelInfo()
        {
        }
    }
}
