namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// The account a session was started for and the session's token.
    /// </summary>
    public class StartSessionResult
    {
        public string uid;
        public string token;
    }
}
