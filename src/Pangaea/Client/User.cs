using Pelsara.Pangaea.Client.Remote;

namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// The account a session is signed in to, with the session token the socket login carries.
    /// </summary>
    public class User
    {
        public string UserId { get; private set; }
        public SessionToken Token { get; private set; }

        public User(string userId, SessionToken token)
        {
            UserId = userId;
            Token = token;
        }
    }
}
