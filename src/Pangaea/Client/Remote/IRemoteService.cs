/*
 * Sends POST and GET requests to an api path, with or without a RequestData body, against a
 * settable target and session token. Each call takes a caller-created promise and returns a
 * promise of the result.
 */
using Pelsara.Pangaea.Client.Authentication;
using Promises;

namespace Pelsara.Pangaea.Client.Remote
{
    public interface IRemoteService
    {
        SessionToken Token { get; set; }
        string RemoteTarget { get; set; }
        Promise<TResult> DoPostRequest<TRequest, TResult>(Promise<TResult> promise, string api, TRequest content) where TRequest : RequestData;
        Promise<TResult> DoPostRequest<TResult>(Promise<TResult> promise, string api);
        Promise<TResult> DoGetRequest<TRequest, TResult>(Promise<TResult> promise, string api, TRequest content) where TRequest : RequestData;
        Promise<TResult> DoGetRequest<TResult>(Promise<TResult> promise, string api);
    }
}
