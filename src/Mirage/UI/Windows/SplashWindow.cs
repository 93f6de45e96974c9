/*
 * Drives the game's startup screen. On Start it runs a coroutine that chains the connection
 * promises. After a successful login it registers handlers for account changes and handshake
 * errors, shows any upcoming maintenance notice, releases pending promotional purchases, moves the
 * game state machine to start-up and hands over to the game scene. A failure at any step stops the
 * coroutine and shows an error popup whose button, for most errors, starts the whole sequence
 * again. Focus changes hide and reveal the splash through its canvas alpha.
 */
using Kongregate;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Native.CrossPlatform;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Pangaea.Client.Requests;
using Pelsara.Obbetro;
using Obbetro;
using Promises;
using Scripts.Utilities;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage.UI.Windows
{
    public class SplashWindow : Window, IOnWindowShow, IOnWindowUnfocus, IOnWindowFocus
    {
        /// <summary>
        /// When false, the environment selector is hidden each time the window is shown.
        /// </summary>
        [SerializeField] private bool enableEnvironmentSelect;

        [SerializeField] private bool autoStartCampaign;
        [SerializeField] private string stageToStart;
        [SerializeField] private EnvironmentSelect environmentSelect;
        [SerializeField] private KongServiceLogin kongServiceLogin;

        [SerializeField] private EditorServiceLogin editorServiceLogin;
        [SerializeField] private CanvasGroup canvasGroup;
        private readonly ServiceReference<Framework.Localization.ILocalizationService> localization = new ServiceReference<Framework.Localization.ILocalizationService>();
        /// <summary>
        /// Filled from the server startup data during login and read later by ShowStartupMessages;
        /// it stays null until GetServerData succeeds.
        /// </summary>
        private Network.MaintenanceWindow maintenanceWindow;
        /// <summary>
        /// Held so HandleException can stop the running login coroutine; each StartLoginSequence
        /// call replaces it.
        /// </summary>
        private Routine loginRoutine;
        /// <summary>
        /// Set only after every login step succeeds; StartGame does nothing until then.
        /// </summary>
        private bool loginSequenceCompleted;
        private bool loginSequenceFailed;

        public static void Show()
        {
            Service<IWindowService>.Instance.GetWindow<SplashWindow>().Open();
        }

        public void OnWindowShow()
        {
            environmentSelect.gameObject.SetActive(enableEnvironmentSelect);
        }

        /// <summary>
        /// Runs once when Unity starts this component: it applies frame-rate settings, turns off
        /// the gyroscope, wires the environment selector and starts the first login attempt.
        /// </summary>
        private void Start()
        {
            FrameRateUtil.UpdateFramerateSettings();

            Input.gyro.enabled = false;

            InitializeEnvironment();
            StartLoginSequence();
        }

        private void InitializeEnvironment()
        {
            // Gives the selector StartLoginSequence as its callback, so choosing an environment
            // can start a new login run.
            environmentSelect.Initialize(StartLoginSequence);
        }

        private void StartLoginSequence()
        {
            // Each call starts a fresh coroutine, and the retry buttons in HandleRequestException
            // come back here.
            loginRoutine = Routine.Start(LoginSequence());
        }

        /// <summary>
        /// Steps run strictly in order; each starts only after the previous promise resolves, so
        /// Kong login precedes Pangaea, and Pangaea precedes Obbetro auth.
        /// </summary>
        private IEnumerator LoginSequence()
        {
            // Stamps the local time loading began, for analytics, on every run including retries.
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TimeLoadingStarted, DateTime.Now);
            // Any step that rejects skips the remaining steps and goes straight to
            // HandleException. The server data step also keeps the maintenance window so it can be
            // shown once login finishes.
            var loginPromise = ConnectionFlow.InitializeKong()
                                             .Then(ConnectionFlow.LoginToGameActivitiesProvider)
                                             .Then(ConnectionFlow.ConnectToPangaea)
                                             .Then(ConnectionFlow.ShowStartupMessages)
                                             .Then(kongServiceLogin.WaitForLogin)
                                             .Then(ConnectionFlow.AuthKongService)
                                             .Then(ConnectionFlow.ConnectToObbetro)
                                             .Then(() => ConnectionFlow.GetServerData())
                                             .Then(serverStartupData =>
                                             {
                                                 maintenanceWindow = serverStartupData.MaintenanceWindow;

                                                 return ConnectionFlow.InitializeServices(serverStartupData);
                                             })
                                             .Then(() => Debug.LogFormat("<color=#ff00ff>{0}</color>", "All done!"))
                                             .Catch(HandleException) as Promise;
            // Polls once per frame. On failure HandleException stops this coroutine, so the code
            // below runs only after the whole chain has resolved.
            while (loginPromise.CurState != PromiseState.Resolved)
            {
                yield return null;
            }

            // Subscribed only after a successful login; a later account change reconnects Obbetro,
            // Pangaea and services behind the busy spinner, then reopens the main menu or
            // campaign.
            KongregateManager.eventGameAuthChanged += () =>
                StatusWindow.Show(ConnectionFlow.DisconnectObbetro()
                                                .Then(ConnectionFlow.ConnectToPangaea)
                                                .Then(ConnectionFlow.AuthKongService)
                                                .Then(ConnectionFlow.ConnectToObbetro)
                                                .Then(() => ConnectionFlow.GetServerData())
                                                .Then(ConnectionFlow.InitializeServices)
                                                .Then(() =>
                                                {
                                                    // Guests see a logout warning, and the menu opens
                                                    // only after its first button resolves popupPromise;
                                                    // signed-in players go straight on.
                                                    if (KongregateAPI.GetAPI().Services.IsGuest())
                                                    {
                                                        var popupPromise = new Promise();
                                                        InfoPopupConfigItem.KongregateLogoutWarning.Data.OverrideButton1Callback(() => popupPromise.Resolve()).Show();

                                                        return popupPromise;
                                                    }

                                                    return Promise.Resolved();
                                                })
                                                .Then(() => Service<GameFlowManager>.Instance.OpenMainMenuOrCampaign()));

            // A failed Obbetro handshake is answered by refreshing the token rather than by
            // surfacing an error.
            Service<IObbetroClient>.Instance.OnObbetroEvent(ObbetroEventType.HANDSHAKE_ERR, (ev) =>
            {
                Debug.LogWarning("HANDSHAKE ERROR! Refreshing token and obbetro and pangaea connection!");
                ConnectionFlow.RefreshToken();
            });

            // Waits here until the player dismisses the maintenance notice, if one is due.
            yield return ShowStartupMessages();

            loginSequenceCompleted = true;
            var storeService = Service<IStoreService>.Instance;
            // From here on, promotional purchase notifications trigger purchases directly, and one
            // that arrived during login is triggered now.
            storeService.TriggerPromotionalPurchaseOnNotification = true;
            if (storeService.HasPendingPromotionalPurchase)
            {
                storeService.TriggerPromotionalPurchases();
            }

            // The state machine transition comes before StartGame, which may destroy this window's
            // object.
            Service<GameStateMachine>.Instance.DoTransition<StartUpTransition>();

            StartGame();
        }

        /// <summary>
        /// Marks the failure and stops the login coroutine so its wait loop ends, then shows the
        /// matching popup.
        /// </summary>
        private void HandleException(Exception exc)
        {
            loginSequenceFailed = true;
            loginRoutine.Stop();
            HandleRequestException(exc);
        }

        /// <summary>
        /// Maps the exception to an error code and a status code, builds a reference code from them
        /// and picks the popup. An exception that is neither a request nor a timeout keeps UNKNOWN
        /// and UNKOWN, so it reaches the connection error popup with a retry button.
        /// </summary>
        private void HandleRequestException(Exception exception)
        {
            var ReferenceCode = "";
            var errorCode = ErrorCode.UNKNOWN;
            var statusCode = StatusCode.UNKOWN;

            if (exception is RequestException)
            {
                errorCode = (exception as RequestException).ErrorCode;
                statusCode = (exception as RequestException).Type;
            }
            else if (exception is TimeoutException)
            {
                errorCode = ErrorCode.UNKNOWN;
                statusCode = StatusCode.TIMEOUT;
            }

            // Everything after the 14-character marker becomes the code. For example, if the
            // status casts to 5 and the message ends in "ReferenceCode:42", the result is "5-42";
            // without the marker it would be "5-0".
            if (exception.Message.Contains("ReferenceCode:"))
            {
                var index = exception.Message.IndexOf("ReferenceCode:");
                var code = exception.Message.Substring(index + 14);
                ReferenceCode = (int) statusCode + "-" + code;
            }
            else
            {
                ReferenceCode = ((int) statusCode).ToString() + "-0";
            }

            var codeExLabelColor = "#717F83";
            var codeExValueColor = "#AA4153";
            // Appended to every popup's message so the player can quote the reference code.
            var errorCodeExplanation = $"\n\n<color={codeExLabelColor}>ErrorCode:</color> <b><color={codeExValueColor}>{ReferenceCode}</color></b>";

            // Error codes are checked before status codes. The Steam authentication and obsolete
            // build popups offer no retry, and the obsolete build popup's button opens the store
            // page instead.
            switch (errorCode)
            {
                case ErrorCode.CANNOT_AUTHENTICATE_STEAM:
                    InfoPopupConfigItem.SteamAuthenticationFailed.Data.AppendMessage(errorCodeExplanation).Show();
                    break;
                case ErrorCode.OBSOLETE_BUILD:
                    InfoPopupConfigItem.ObsoleteVersionError.Data.OverrideButton1Callback(() => StorePage.OpenGamePage()).AppendMessage(errorCodeExplanation).Show();
                    break;
                default:
                    // The connection, timeout and unknown error popups restart login from their
                    // first button, while SERVICE_UNAVAILABLE shows the maintenance popup without
                    // overriding its button. NOT_FOUND and any unlisted status share the unknown
                    // error popup.
                    switch (statusCode)
                    {
                        case StatusCode.NONE:
                        case StatusCode.UNKOWN:
                        case StatusCode.UNRESOLVED_HOST:
                            InfoPopupConfigItem.ConnectionError.Data.OverrideButton1Callback(() => StartLoginSequence()).AppendMessage(errorCodeExplanation).Show();
                            break;
                        case StatusCode.TIMEOUT:
                            InfoPopupConfigItem.TimeoutError.Data.OverrideButton1Callback(() => StartLoginSequence()).AppendMessage(errorCodeExplanation).Show();
                            break;
                        case StatusCode.NOT_FOUND:
                        default:
                            InfoPopupConfigItem.UnknownError.Data.OverrideButton1Callback(() => StartLoginSequence()).AppendMessage(errorCodeExplanation).Show();
                            break;
                        case StatusCode.SERVICE_UNAVAILABLE:
                            InfoPopupConfigItem.Maintenance.Data.AppendMessage(errorCodeExplanation).Show();
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Shows the maintenance popup only when a window is known and its start is now or later.
        /// It passes the start time twice and the end time as message arguments, then yields each
        /// frame until the player presses the first button.
        /// </summary>
        private IEnumerator ShowStartupMessages()
        {
            if (maintenanceWindow != null && maintenanceWindow.StartTime >= DateTime.Now)
            {
                bool userActed = false;
                InfoPopupConfigItem.MaintenanceWindow.Data.OverrideMessageFormatArguments(maintenanceWindow.StartTime, maintenanceWindow.StartTime, maintenanceWindow.EndTime).OverrideButton1Callback(() => userActed = true).Show();
                while (!userActed)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Public, but acts only after a successful login. If a scene with build index 1 is already
        /// loaded, the splash object is destroyed and the second loaded scene is merged into the
        /// first. Otherwise build index 1 is loaded with LoadScene, whose single-scene mode
        /// replaces the open scenes.
        /// </summary>
        public void StartGame()
        {
            if (loginSequenceCompleted)
            {
                if (IsGameSceneLoaded())
                {
                    Destroy(gameObject);
                    SceneManager.MergeScenes(SceneManager.GetSceneAt(0), SceneManager.GetSceneAt(1));
                }
                else
                {
                    SceneManager.LoadScene(1);
                }
            }
        }

        /// <summary>
        /// Scans every loaded scene for build index 1, so load order does not matter here, unlike
        /// in StartGame's merge.
        /// </summary>
        private static bool IsGameSceneLoaded()
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                UnityEngine.SceneManagement.Scene scene = SceneManager.GetSceneAt(i);
                if (scene.buildIndex == 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// While another window has focus, alpha 0 hides the splash without deactivating its
        /// objects, and OnWindowFocus restores it.
        /// </summary>
        public void OnWindowUnfocus()
        {
            canvasGroup.alpha = 0;
        }

        public void OnWindowFocus()
        {
            canvasGroup.alpha = 1;
        }
    }
}
