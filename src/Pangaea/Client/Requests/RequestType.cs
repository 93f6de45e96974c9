/*
 * HTTP method choice: POST at zero and GET at one.
 */
namespace Pelsara.Pangaea.Client.Requests
{
    public enum RequestType
    {
        POST = 0,
        GET = 1
    }
}
