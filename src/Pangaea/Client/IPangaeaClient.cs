/*
 * Client contract: authenticates with or without explicit credentials, refreshes session tokens,
 * authenticates and links external service accounts, stores and retrieves data by identifier, and
 * reports the API version, each through a promise.
 */
using Pelsara.Pangaea.Client.Authentication;
using Promises;

namespace Pelsara.Pangaea.Client
{
    public interface IPangaeaClient
    {
        ICredentialsStore CredentialStore { get; }
        bool IsAuthenticated { get; }
        PangaeaSettings Settings { get; }
        User User { get; }
        
        /// <summary>
        /// Switches the settings environment by key.
        /// </summary>
        void UpdateEnvironment(string environmentKey);
        
        Promise<User> Authenticate(LoginCredentials credentials);
        
        Promise<User> Authenticate();
        
        Promise<StartSessionResult> RefreshToken();
        
        Promise<StartSessionResult> RefreshToken(LoginCredentials credentials);

        Promise<AuthenticateServiceResult> AuthenticateService(ServiceCredentials credentials);
        
        Promise<AuthenticateServiceResult> LinkAccount(int index, string serviceToken);

        Promise<Pangaea.Client.Results.EmptyResult> StoreData(string identifier, object data);
        
        /// <summary>
        /// Takes a list of identifiers and yields a retrieve result typed by T.
        /// </summary>
        Promise<Pangaea.Client.Results.StorageRetrieveResult<T>> RetrieveData<T>(System.Collections.Generic.List<string> identifiers);
        
        Promise<ApiVersion> GetApiVersion();
    }
}
