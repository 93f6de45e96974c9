using Pelsara.Pangaea.Client.Remote;

namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// Asks for the startup messages of the session the token belongs to.
    /// </summary>
    public class MessagesRequest : RequestData
    {
        public MessagesRequest(string token)
        {
            this.token = token;
        }
    }
}
