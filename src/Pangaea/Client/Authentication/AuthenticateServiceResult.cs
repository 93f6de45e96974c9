using System.Collections.Generic;

namespace Pelsara.Pangaea.Client.Authentication
{
    /// <summary>
    /// The accounts the service user may open (one, or several to choose from), the token to link
    /// the choice with, and the uid of the session's account.
    /// </summary>
    public class AuthenticateServiceResult
    {
        public class AccountInfo
        {
            public string uid;
            public int level;
            public int cards;
            public Dictionary<string, int> resources;
        }

        public AccountInfo[] selectAccount;
        public string serviceToken;
        public string uid;
    }
}
