namespace Pelsara.Pangaea.Client.Requests
{
    /// <summary>
    /// The result a request handler settles with.
    /// </summary>
    public class RequestResult
    {
    }
}
