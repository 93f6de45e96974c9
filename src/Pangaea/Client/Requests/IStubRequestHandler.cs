/*
 * Canned responses for one Api: a success body, an error body, and an HTTP error body with its
 * code.
 */
namespace Pelsara.Pangaea.Client.Requests
{
    public interface IStubRequestHandler
    {
        string Api { get; }

        string GetSuccessResult();
        string GetErrorResult();
        string GetHttpErrorResult();
        StatusCode GetHttpErrorCode();
    }
}
