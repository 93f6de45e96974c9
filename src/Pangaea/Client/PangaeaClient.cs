/*
 * Talks to the account server over HTTP and turns each reply into a settled promise. Every public
 * call builds a request body, mostly a RequestData carrying the current session token, and hands
 * it to Send. Send runs the exchange on a worker thread and starts a Complete routine that waits
 * for the reply frame by frame. Session start and account linking also replace the shared Token
 * and user, which later calls read. UpdateEnvironment clears both and retargets RemoteTarget, so
 * bodies sent before the next sign-in carry a null token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using FullSerializer;
using Pelsara.Framework.Routines;
using Pelsara.Pangaea.Client.Authentication;
using Pelsara.Pangaea.Client.Remote;
using Pelsara.Pangaea.Client.Requests;
using Pelsara.Pangaea.Client.Results;
using Promises;
using UnityEngine;

namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// The account backend over HTTP. A call sends its body as JSON to RemoteTarget + api and
    /// settles its promise on the main thread: a 200 reply is read into the result type, any other
    /// status rejects with a RequestException carrying the status and the body's {code, message}.
    /// </summary>
    public class PangaeaClient : IPangaeaClient, IRemoteService
    {
        /// <summary>
        /// Body of service/authenticate: the session token inherited from RequestData plus the
        /// service sign-in.
        /// </summary>
        private class ServiceRequest : RequestData
        {
            public ServiceCredentials service;
        }

        /// <summary>
        /// Body of service/link: index picks one of the selectAccount entries, and serviceToken is
        /// the one service/authenticate returned.
        /// </summary>
        private class LinkRequest : RequestData
        {
            public int index;
            public string serviceToken;
        }

        private class StoreRequest : RequestData
        {
            public string id;
            public object data;
        }

        private class RetrieveRequest : RequestData
        {
            public List<string> ids;
        }

        /// <summary>
        /// Shared by every client instance. A reply not complete within 15 seconds fails with a
        /// TaskCanceledException, which ConnectionFailure reports as TIMEOUT.
        /// </summary>
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private readonly fsSerializer serializer = new fsSerializer();
        private readonly PangaeaSettings settings;
        /// <summary>
        /// The credentials of the last session start, reused by the parameterless RefreshToken.
        /// </summary>
        private LoginCredentials credentials;
        /// <summary>
        /// Null means signed out. Set by a session start or an account link, cleared by
        /// UpdateEnvironment.
        /// </summary>
        private User user;

        /// <summary>
        /// The player's --server URL, when given, replaces the current environment's host and port.
        /// </summary>
        public PangaeaClient()
        {
            settings = PangaeaSettings.ResourceLoadSettings();
            if (!string.IsNullOrEmpty(HostOptions.Server))
            {
                Uri server = new Uri(HostOptions.Server);
                settings.GetCurrentEnvironment().Url = server.Host;
                settings.GetCurrentEnvironment().Port = server.Port.ToString();
            }
            // Sets RemoteTarget from the possibly overridden host and port.
            UpdateEnvironment(settings.CurrentEnvironment);
        }

        public ICredentialsStore CredentialStore { get { return CredentialStoreFactory.GetStore(); } }
        public bool IsAuthenticated { get { return user != null; } }
        public PangaeaSettings Settings { get { return settings; } }
        public User User { get { return user; } }
        public SessionToken Token { get; set; }
        public string RemoteTarget { get; set; }

        /// <summary>
        /// Signs out; the next call goes to the new environment.
        /// </summary>
        public void UpdateEnvironment(string environmentKey)
        {
            settings.CurrentEnvironment = environmentKey;
            RemoteTarget = settings.GetCurrentEnvironment().GetApiURL();
            // The old session's user and token belong to the old server, so both are dropped and
            // IsAuthenticated stays false until the next sign-in.
            user = null;
            Token = null;
        }

        public Promise<User> Authenticate()
        {
            // Uses the store's credentials for the current environment, which the store generates
            // on first use.
            return Authenticate(CredentialStore.GetLoginCredentials(settings));
        }

        /// <summary>
        /// Starts a session (the server registers an unknown user id) and signs in to its account.
        /// </summary>
        public Promise<User> Authenticate(LoginCredentials credentials)
        {
            Promise<User> promise = new Promise<User>();
            // The user field is read only when the promise resolves, after StartSession's success
            // step has replaced it, so the promise gets the new account.
            StartSession(credentials, session => promise.Resolve(user), promise.Reject);
            return promise;
        }

        public Promise<StartSessionResult> RefreshToken()
        {
            return RefreshToken(credentials);
        }

        public Promise<StartSessionResult> RefreshToken(LoginCredentials credentials)
        {
            Promise<StartSessionResult> promise = new Promise<StartSessionResult>();
            // Same request as Authenticate, but resolves with the raw session reply; Token and
            // user are still replaced.
            StartSession(credentials, promise.Resolve, promise.Reject);
            return promise;
        }

        public Promise<AuthenticateServiceResult> AuthenticateService(ServiceCredentials credentials)
        {
            Promise<AuthenticateServiceResult> promise = new Promise<AuthenticateServiceResult>();
            // Token is read at call time. The result offers accounts to link and leaves user
            // unchanged.
            Send<AuthenticateServiceResult>(HttpMethod.Post, "service/authenticate", new ServiceRequest { token = (string)Token, service = credentials }, promise.Resolve, promise.Reject);
            return promise;
        }

        /// <summary>
        /// Links the service to the account at index of the offered ones; the session then belongs
        /// to that account.
        /// </summary>
        public Promise<AuthenticateServiceResult> LinkAccount(int index, string serviceToken)
        {
            Promise<AuthenticateServiceResult> promise = new Promise<AuthenticateServiceResult>();
            Send<AuthenticateServiceResult>(HttpMethod.Post, "service/link", new LinkRequest { token = (string)Token, index = index, serviceToken = serviceToken }, result =>
            {
                // The signed-in account becomes the linked one, while the session token stays the
                // same.
                user = new User(result.uid, Token);
                promise.Resolve(result);
            }, promise.Reject);
            return promise;
        }

        public Promise<EmptyResult> StoreData(string identifier, object data)
        {
            Promise<EmptyResult> promise = new Promise<EmptyResult>();
            Send<EmptyResult>(HttpMethod.Post, "storage/store", new StoreRequest { token = (string)Token, id = identifier, data = data }, promise.Resolve, promise.Reject);
            return promise;
        }

        public Promise<StorageRetrieveResult<T>> RetrieveData<T>(List<string> identifiers)
        {
            Promise<StorageRetrieveResult<T>> promise = new Promise<StorageRetrieveResult<T>>();
            // Each identifier's stored value is deserialized into T.
            Send<StorageRetrieveResult<T>>(HttpMethod.Post, "storage/retrieve", new RetrieveRequest { token = (string)Token, ids = identifiers }, promise.Resolve, promise.Reject);
            return promise;
        }

        public Promise<ApiVersion> GetApiVersion()
        {
            Promise<ApiVersion> promise = new Promise<ApiVersion>();
            // No body: the version route is called without a token.
            Send<ApiVersion>(HttpMethod.Get, "version", null, promise.Resolve, promise.Reject);
            return promise;
        }

        public Promise<TResult> DoPostRequest<TRequest, TResult>(Promise<TResult> promise, string api, TRequest content) where TRequest : RequestData
        {
            Send<TResult>(HttpMethod.Post, api, content, promise.Resolve, promise.Reject);
            return promise;
        }

        public Promise<TResult> DoPostRequest<TResult>(Promise<TResult> promise, string api)
        {
            // The body is only the current session token.
            Send<TResult>(HttpMethod.Post, api, new RequestData { token = (string)Token }, promise.Resolve, promise.Reject);
            return promise;
        }

        public Promise<TResult> DoGetRequest<TRequest, TResult>(Promise<TResult> promise, string api, TRequest content) where TRequest : RequestData
        {
            // The content is serialized as a body even for GET.
            Send<TResult>(HttpMethod.Get, api, content, promise.Resolve, promise.Reject);
            return promise;
        }

        public Promise<TResult> DoGetRequest<TResult>(Promise<TResult> promise, string api)
        {
            Send<TResult>(HttpMethod.Get, api, null, promise.Resolve, promise.Reject);
            return promise;
        }

        private void StartSession(LoginCredentials credentials, Action<StartSessionResult> resolve, Action<Exception> reject)
        {
            // Remembered before the reply arrives, so RefreshToken reuses these credentials even
            // if this start fails.
            this.credentials = credentials;
            Send<StartSessionResult>(HttpMethod.Post, "session/start", credentials, session =>
            {
                // Token is set before user, which wraps the same token, and resolve runs only
                // after both are in place.
                Token = new SessionToken(session.token);
                user = new User(session.uid, Token);
                resolve(session);
            }, reject);
        }

        private void Send<TResult>(HttpMethod method, string api, object body, Action<TResult> resolve, Action<Exception> reject)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, RemoteTarget + api);
            if (body != null)
            {
                fsData data;
                // The runtime type is used so that fields declared in RequestData subclasses are
                // written as well as the base token.
                serializer.TrySerialize(body.GetType(), body, out data);
                request.Content = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
            }
            // Yields only the status and body text, so nothing on the worker thread touches Unity
            // objects.
            Task<KeyValuePair<int, string>> task = Task.Run(async () =>
            {
                using (HttpResponseMessage response = await http.SendAsync(request))
                {
                    return new KeyValuePair<int, string>((int)response.StatusCode, await response.Content.ReadAsStringAsync());
                }
            });
            // The promise is settled from this routine, not from the worker thread.
            Routine.Start(Complete(task, resolve, reject));
        }

        private IEnumerator Complete<TResult>(Task<KeyValuePair<int, string>> task, Action<TResult> resolve, Action<Exception> reject)
        {
            // Checks once per frame until the task finishes.
            while (!task.IsCompleted)
            {
                yield return null;
            }
            // No HTTP reply arrived, so there is no status to report.
            if (task.IsFaulted || task.IsCanceled)
            {
                reject(ConnectionFailure(task.Exception));
                yield break;
            }
            int status = task.Result.Key;
            if (status != 200)
            {
                Error error;
                // A body that does not read as the {code, message} shape is kept whole as the
                // message.
                if (!TryRead(task.Result.Value, out error))
                {
                    error.message = task.Result.Value;
                }
                // A code the ErrorCode enum does not define becomes UNKNOWN, while the HTTP status
                // is still kept as Type.
                ErrorCode errorCode = Enum.IsDefined(typeof(ErrorCode), (int)error.code) ? (ErrorCode)error.code : ErrorCode.UNKNOWN;
                reject(new RequestException((StatusCode)status, errorCode, error.message));
                yield break;
            }
            TResult result;
            // A 200 body that does not read into TResult rejects with UNABLE_TO_PARSE and the raw
            // body as the message.
            if (!TryRead(task.Result.Value, out result))
            {
                reject(new RequestException(StatusCode.UNABLE_TO_PARSE, task.Result.Value));
                yield break;
            }
            resolve(result);
        }

        private bool TryRead<T>(string json, out T value)
        {
            object instance = null;
            fsData data;
            // Both the JSON parse and the conversion to T must succeed; the && skips deserializing
            // text that did not parse.
            bool read = fsJsonParser.Parse(json, out data).Succeeded && serializer.TryDeserialize(data, typeof(T), ref instance).Succeeded;
            // A successful read that produces no instance gives default(T) instead of a cast of
            // null.
            value = read && instance != null ? (T)instance : default(T);
            return read;
        }

        /// <summary>
        /// No reply at all: a timeout, an unknown host, a refused connection, or NONE.
        /// </summary>
        private static RequestException ConnectionFailure(AggregateException exception)
        {
            // Task.Exception wraps the real failure, and a cancelled task has none.
            Exception cause = exception == null ? null : exception.InnerException;
            HttpRequestException httpException = cause as HttpRequestException;
            StatusCode status = StatusCode.NONE;
            // A cancelled task, or the TaskCanceledException that HttpClient's timeout raises,
            // counts as a timeout; the checks below then tell a failed name lookup from a failed
            // connection.
            if (exception == null || cause is TaskCanceledException)
            {
                status = StatusCode.TIMEOUT;
            }
            else if (httpException != null && httpException.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                status = StatusCode.UNRESOLVED_HOST;
            }
            else if (httpException != null && httpException.HttpRequestError == HttpRequestError.ConnectionError)
            {
                status = StatusCode.REFUSED_CONNECTION;
            }
            // Without a cause, as for a cancelled task, the message is fixed; otherwise the inner
            // exception's message is passed on.
            return new RequestException(status, cause == null ? "Request timed out" : cause.Message);
        }
    }
}
