/*
 * Static, promise-returning steps that bring the client online. They wait for the Kongregate API
 * to report ready, authenticate with Pangaea, optionally link a Kong or DonkeyKong service
 * identity (asking the user to pick an account when the server offers several), log in to Obbetro,
 * fetch startup data over the multiplayer socket and pass it to the game services. Callers chain
 * the public methods; coroutine steps run through Routine.Start and settle a promise they were
 * handed. All steps reach shared service singletons through ServiceLocator, so the Pangaea user
 * that Obbetro login reads must exist first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kongregate;
using Pelsara.Mirage.Account;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.DonkeyKong;
using Pelsara.Mirage.Events;
using Pelsara.Mirage.GameActivities;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.Services;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Seasonal;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Framework.Core;
using Pelsara.Framework.Localization;
using Pelsara.Pangaea.Client.Requests;
using Pelsara.Framework.Routines;
using Pelsara.Mirage;
using Pelsara.Obbetro;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Authentication;
using Pelsara.Pangaea.Client.Remote;
using Promises;
using UnityEngine;
using User = Pelsara.Pangaea.Client.User;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer
{
    public static class ConnectionFlow
    {
        private static Promise kongregateReadyPromise;
        
        /// <summary>
        /// Request path that ShowStartupMessages posts to through the remote service.
        /// </summary>
        private const string STARTUP_MESSAGES = "game/messages";

        #region Connect and start game
        
        public static IPromise InitializeKong()
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Initializing Kong API...");

            // The promise is returned at once and stays pending until the KongregateReady
            // coroutine resolves it.
            Promise promise = new Promise();
            Routine.Start(KongregateReady(promise));
            
            return promise;
        }

        private static IEnumerator KongregateReady(Promise promise)
        {
            bool kongReady = false;
            // The handler is attached before GetAPI is called, so a ready event raised during that
            // call still sets the flag.
            KongregateManager.eventReady += () =>
            {
                kongReady = true;
            };

            var kongregate  = KongregateAPI.GetAPI();

            // Polls once per frame with no timeout, so the promise stays pending for as long as
            // the ready event has not fired.
            while (!kongReady)
            {
                yield return null;
            }
            
            kongregate.Mobile.ButtonSetNativeRendering(false);
            promise.Resolve();
        }

        public static IPromise LoginToGameActivitiesProvider()
        {
            return ServiceLocator.Service<IGameActivitiesProvider>.Instance.Login();
        }

        public static IPromise ConnectToPangaea()
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Logging in to Pangaea...");

            // Credentials are fetched first, then handed to Authenticate. The last Then drops the
            // authentication result so callers get a plain IPromise, and any rejection passes
            // straight through.
            return CredentialProvider.GetCredentials()
                .Then(c => ServiceLocator.Service<IPangaeaClient>.Instance.Authenticate(c))
                .Then(_ => Promise.Resolved());
        }
        
        public static IPromise ShowStartupMessages()
        {
            // The remote service's current token is cast to string and sent in the request.
            MessagesRequest request = new MessagesRequest((string)ServiceLocator.Service<IRemoteService>.Instance.Token);
            Promise<MessagesResult> promise = new Promise<MessagesResult>();
            ServiceLocator.Service<IRemoteService>.Instance.DoPostRequest(promise, STARTUP_MESSAGES, request);
            return promise.Then(messages =>
            {
                List<Func<IPromise>> showMessages = new List<Func<IPromise>>();
                // Each message becomes a factory, so Promise.Sequence opens its window only after
                // the previous window's promise resolves. An empty msgs array gives an already
                // resolved sequence.
                for (int i = 0; i < messages.msgs.Length; i++)
                {
                    // Copying into a local for each iteration gives every lambda its own message
                    // instead of a shared loop variable.
                    MessageData messageData = messages.msgs[i];
                    showMessages.Add(() => UpdateMessageWindow.Show(messageData));
                }
                return Promise.Sequence(showMessages);
            });
        }

        public static IPromise AuthDonkeyKongService()
        {
            Promise promise = new Promise();
            AuthDonkeyKongService(promise);
            return promise;
        }

        private static void AuthDonkeyKongService(Promise promise)
        {
            DonkeyKongAPI donkeyKong = DonkeyKongAPI.GetAPI();
            // Guests resolve at once without contacting Pangaea.
            if (donkeyKong.Services.IsGuest())
            {
                promise.Resolve();
                return;
            }
            
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Authorizing Pangaea with DonkeyKong service...");

            var serviceCredentials = new ServiceCredentials()
            {
                serviceId = "editor",
                serviceUserId = donkeyKong.Services.GetUserId().ToString(),
                ServiceAccessToken = donkeyKong.Services.GetGameAuthToken()
            };

            // On success the result may first go through account selection before the outer
            // promise resolves. A RequestException rejects the outer promise. Any other error
            // shows a popup whose first button opens the registration window. When that panel
            // closes, the same outer promise is handed to AuthKongService, so the promise settles
            // by that call.
            ServiceLocator.Service<IPangaeaClient>.Instance.AuthenticateService(serviceCredentials)
                .Then(result => TryLinkAccount(result))
                .Then(_ => promise.Resolve())
                .Catch(exc =>
                {
                    if (exc is RequestException)
                    {
                        promise.Reject(exc);
                        return;
                    }
                    
                    _ = ServiceLocator.Service<ILocalizationService>.Instance;
                    Action onAccept = () =>
                    {
                        // Declared as null first so the lambda can refer to itself and
                        // unsubscribe, which makes it run only once per panel close.
                        Action onWindowClosedCallback = null;
                        onWindowClosedCallback = () =>
                        {
                            DonkeyKongManager.eventClosePanel -= onWindowClosedCallback;
                            Routine.Start(AuthKongService(promise));
                        };
                        DonkeyKongManager.eventClosePanel += onWindowClosedCallback;
                        donkeyKong.Mobile.OpenKongregateWindow("registration");
                    };
                    InfoPopupConfigItem.KongregateError.Data.OverrideButton1Callback(onAccept).Show();
                });
        }

        public static IPromise AuthKongService()
        {
            Promise promise = new Promise();
            Routine.Start(AuthKongService(promise));
            return promise;
        }

        private static IEnumerator AuthKongService(Promise promise)
        {
            KongregateAPI kongregate = KongregateAPI.GetAPI();
            // Guests resolve immediately. Otherwise this coroutine only starts the request and
            // ends, and the callbacks settle the promise later.
            if (kongregate.Services.IsGuest())
            {
                promise.Resolve();
                yield break;
            }
            
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Authorizing Pangaea with Kong service...");

            var serviceCredentials = new ServiceCredentials()
            {
                serviceId = "kongregate",
                serviceUserId = kongregate.Services.GetUserId().ToString(),
                ServiceAccessToken = kongregate.Services.GetGameAuthToken()
            };

            // No branch here rejects the promise. Every failure, RequestException included, shows
            // the popup and retries with the same promise. The promise therefore stays pending
            // until a retry succeeds or the user is a guest.
            ServiceLocator.Service<IPangaeaClient>.Instance.AuthenticateService(serviceCredentials)
                .Then(result => TryLinkAccount(result))
                .Then(_ => promise.Resolve())
                .Catch(exc =>
                {
                    _ = ServiceLocator.Service<ILocalizationService>.Instance;
                    Action onAccept = () =>
                    {
                        Action onWindowClosedCallback = null;
                        onWindowClosedCallback = () =>
                        {
                            KongregateManager.eventClosePanel -= onWindowClosedCallback;
                            Routine.Start(AuthKongService(promise));
                        };
                        KongregateManager.eventClosePanel += onWindowClosedCallback;
                        kongregate.Mobile.OpenKongregateWindow("registration");
                    };
                    InfoPopupConfigItem.KongregateError.Data.OverrideButton1Callback(onAccept).Show();
                });
        }

        private static IPromise<AuthenticateServiceResult> TryLinkAccount(AuthenticateServiceResult result)
        {
            // A null or single-entry selectAccount passes the result through unchanged.
            if (result.selectAccount == null || result.selectAccount.Length <= 1)
            {
                Debug.LogFormat("<color=#ff00ff>{0}</color>", "No multiple accounts, proceeding...");
                return Promise<AuthenticateServiceResult>.Resolved(result);
            }
            
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Multiple accounts, linking the authentication service to user selection...");
            // Each offered account is wrapped in AccountData with 0 as its third argument. IndexOf
            // gives the chosen entry's position for LinkAccount. For example, with three accounts
            // where the user picks the second, the call is LinkAccount(1, result.serviceToken).
            var accountData = result.selectAccount.Select(info => new AccountData(info.uid, info.level, 0, info.cards, info.resources)).Cast<IAccountData>().ToList();
            return AccountSelectionWindow.Show(accountData).Then(account => ServiceLocator.Service<IPangaeaClient>.Instance.LinkAccount(accountData.IndexOf(account), result.serviceToken));
        }

        public static IPromise ConnectToObbetro()
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Logging in to Obbetro...");

            // Reads the Pangaea client's current User, so Pangaea authentication has to complete
            // before this call.
            return ServiceLocator.Service<IObbetroClient>.Instance.Login(ServiceLocator.Service<IPangaeaClient>.Instance.User);
        }

        public static IPromise DisconnectObbetro()
        {
            // Logout is called directly. The already resolved promise lets this step head a chain
            // such as RefreshToken.
            ServiceLocator.Service<IObbetroClient>.Instance.Logout();
            return Promise.Resolved();
        }

        public static IPromise<ServerStartupData> GetServerData()
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Retrieving server data...");

            Promise<ServerStartupData> promise = new Promise<ServerStartupData>();
            // The one-shot listener is registered before RequestStartupData is sent, so the reply
            // cannot arrive unobserved. Error codes are cast to StatusCode inside a
            // RequestException.
            ServiceLocator.Service<MultiplayerService>.Instance.ListenOnce<StartupDataListener, ServerStartupData>(
                serverStartupData =>
                {
                    promise.Resolve(serverStartupData);
                }, 
                (code, message) =>
                {
                    promise.Reject(new RequestException((StatusCode)code, message));
                });
            ServiceLocator.Service<MultiplayerService>.Instance.RequestStartupData();
            return promise;
        }

        public static IPromise InitializeServices(ServerStartupData serverStartupData)
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Initializing game services...");

            // These calls run synchronously, in this order, with the same data. Any exception they
            // throw escapes to the caller rather than becoming a rejection.
            GeneralConfig.Initialize(serverStartupData);
            ServiceLocator.Service<MultiplayerService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IResourceService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<TimerService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<ICardConfigManager>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IRankingService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<UserDataService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IShopService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<SeasonService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<StormboundLocalizationService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<EventService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<ICardCollectionManager>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IDeckManager>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<CampaignService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<QuestService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IRewardedVideoManager>.Instance.Initialize();
            ServiceLocator.Service<GameFlowManager>.Instance.Initialize(serverStartupData);
            // The store initialization is deferred into Then, so its returned promise decides this
            // step's outcome and an exception it throws becomes a rejection.
            return Promise.Resolved().Then(() => ServiceLocator.Service<IStoreService>.Instance.Initialize(serverStartupData));
        }

        public static IPromise RefreshToken()
        {
            // Order matters: Obbetro is dropped, Pangaea re-authenticates, the Kong service is
            // re-linked, and Obbetro reconnects with the refreshed Pangaea user.
            return DisconnectObbetro().Then(ConnectToPangaea).Then(AuthKongService).Then(ConnectToObbetro);
        }
        #endregion
    }
}
