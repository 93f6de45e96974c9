/*
 * Same request-handling shape as IRequestHandler, taking and returning result promises.
 */
using Promises;

namespace Pelsara.Pangaea.Client.Requests
{
    public interface IRequestService
    {
        Promise<RequestResult> HandleRequest(Promise<RequestResult> promise, RequestObject requestObject);
    }
}
