/*
 * Builds login credentials asynchronously: GetCredentials hands back a promise and starts a
 * routine that waits, one frame at a time, until the game activities provider stops authenticating
 * or ten seconds pass. It then loads stored credentials for the Pangaea client settings, fills in
 * service fields from the provider, and resolves the promise. Both service references are static
 * and shared by every call, and the code never rejects the promise, so a failed social login still
 * yields the stored credentials.
 */
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Time;
using Pelsara.Mirage.GameActivities;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Authentication;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer.Socket.Services
{
    public static class CredentialProvider
    {
        private static ServiceReference<IGameActivitiesProvider> gameActivitiesProvider;
        private static ServiceReference<IPangaeaClient> pangaeaService;

        public static IPromise<LoginCredentials> GetCredentials()
        {
            Promise<LoginCredentials> loginPromise = new Promise<LoginCredentials>();
            Routine.Start(WaitingForLogin(loginPromise));
            return loginPromise;
        }
        
        private static IEnumerator WaitingForLogin(Promise<LoginCredentials> loginPromise)
        {
            Debug.Log("[SOCIAL] Start login");
            Timer socialLoginTimeout = Timer.StartTimer(10.0f);

            // Yielding null pauses one frame per check, so the loop ends as soon as authentication
            // stops or the timer runs out.
            while (gameActivitiesProvider.Reference.IsAuthenticating && !socialLoginTimeout.IsFinished)
            {
                yield return null;
            }

            // A timeout is only logged; control then continues exactly as if authentication had
            // finished.
            if (socialLoginTimeout.IsFinished)
            {
                Debug.Log("[SOCIAL] Login timed out");
            }
            
            LoginCredentials loginCredentials = CredentialStoreFactory.GetStore().GetLoginCredentials(pangaeaService.Reference.Settings);
            
            // In the editor this branch runs even when logged in, so the stored service identity
            // is kept.
            if (gameActivitiesProvider.Reference.IsLoggedIn == false || Application.isEditor)
            {
                Debug.Log("[SOCIAL] Login failed within " + socialLoginTimeout.CurrentTime + " seconds");
                
                // A token is requested only when the stored credentials already name a service;
                // otherwise the service fields stay as loaded.
                if (!string.IsNullOrEmpty(loginCredentials.service.serviceId))
                {
                    loginCredentials.service.ServiceAccessToken = gameActivitiesProvider.Reference.GetServiceAccessToken(loginCredentials);
                }

                loginPromise.Resolve(loginCredentials);
                yield break;
            }

            Debug.Log("[SOCIAL] Login succesfull within " + socialLoginTimeout.CurrentTime + " seconds");
            // The id and user id must be set before the token call, because GetServiceAccessToken
            // receives these same credentials.
            loginCredentials.service.serviceId = gameActivitiesProvider.Reference.GetServiceId();
            loginCredentials.service.serviceUserId = gameActivitiesProvider.Reference.GetUserId();
            loginCredentials.service.ServiceAccessToken = gameActivitiesProvider.Reference.GetServiceAccessToken(loginCredentials);
            
            loginPromise.Resolve(loginCredentials);
        }
    }
}
