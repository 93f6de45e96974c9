using System;

namespace Pelsara.Pangaea.Client.Authentication
{
    /// <summary>
    /// A sign-in service's user and its access token.
    /// </summary>
    [Serializable]
    public struct ServiceCredentials
    {
        public string serviceId;
        public string serviceUserId;
        public string ServiceAccessToken;
    }
}
