/*
 * Handles a request object given a result promise, returning a promise.
 */
using Promises;

namespace Pelsara.Pangaea.Client.Requests
{
    public interface IRequestHandler
    {
        Promise<RequestResult> HandleRequest(Promise<RequestResult> promise, RequestObject requestObject);
    }
}
