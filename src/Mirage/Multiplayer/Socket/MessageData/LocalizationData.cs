/*
 * Holds a URL string and a hash string for localization data.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class LocalizationData
    {
        public string url;
        public string hash;

        public LocalizationData()
        {
        }
    }
}
