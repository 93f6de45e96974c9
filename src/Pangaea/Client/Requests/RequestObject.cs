namespace Pelsara.Pangaea.Client.Requests
{
    /// <summary>
    /// A request as a request handler receives it.
    /// </summary>
    public class RequestObject
    {
    }
}
