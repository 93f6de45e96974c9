/*
 * Holds a user's uid, name and level array, all as public fields.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class ProfileData
    {
        public int[] level;
        public string uid;
        public string name;

        public ProfileData()
        {
        }
    }
}
