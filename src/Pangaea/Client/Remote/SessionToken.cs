namespace Pelsara.Pangaea.Client.Remote
{
    /// <summary>
    /// A session token as the account server issued it; (string) gives its text.
    /// </summary>
    public class SessionToken
    {
        private readonly string token;

        public SessionToken(string token)
        {
            this.token = token;
        }

        public static explicit operator string(SessionToken sessionToken)
        {
            return sessionToken == null ? null : sessionToken.token;
        }
    }
}
