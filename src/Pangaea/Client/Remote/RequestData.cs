namespace Pelsara.Pangaea.Client.Remote
{
    /// <summary>
    /// Base of the request bodies; token is the session the request is made in.
    /// </summary>
    public class RequestData
    {
        public string token;
    }
}
