/*
 * Runs the matchmaking screen. On show it keeps the screen awake and starts matchmaking: it
 * registers a one-shot match-start listener, sends the start request and reports it to analytics.
 * The startMatchmakingCalled flag blocks a second registration until the attempt ends by match
 * start, error or confirmed cancellation. Cancelling only sends a request and shows a status
 * window. The cancellation callback, registered once at initialization, removes the pending
 * listener, hides the status and returns to the main menu. Errors show a popup that can retry or
 * cancel.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Obbetro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Mirage.UI.Windows;
using System;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Framework.Localization;
using Promises;
using Pelsara.Framework.Core;

namespace Pelsara.Mirage.UI.Windows.Matchmaking
{
    public class MatchmakingWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
    {
        [SerializeField] private Button cancelButton;

        private ServiceReference<IObbetroClient> socketClient;
        private ServiceReference<IGameService> gameService;
        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<IAnalyticsService> analyticsService;
        private ServiceReference<ILocalizationService> localizationService;

        /// <summary>
        /// Handed out by ListenOnce; invoking it drops the pending match-start listener.
        /// </summary>
        private Action cancelStartMatchListenerCallback;
        /// <summary>
        /// True while an attempt is in flight; reset in StartGame, OnMatchmakingCancelled and
        /// ShowMatchmakingError.
        /// </summary>
        private bool startMatchmakingCalled = false;

        public void OnWindowInitialized(Window window)
        {
            cancelButton.onClick.AddListener(OnCancelClicked);
            // Registered once at initialization rather than on each show, so it does not pile up
            // across shows.
            multiplayerService.Reference.GetListener<ReceiveMatchmakingCancelledListener>().AddCallback(OnMatchmakingCancelled);
        }

        #region IOnBackButtonPressed implementation

        public void OnBackButtonPressed()
        {
            // Routes the hardware back button through the cancel button so both take the same
            // path.
            cancelButton.onClick.Invoke();
        }

        #endregion

        public void OnWindowShow()
        {
            // Disables screen sleep during matchmaking
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            StartMatchmaking();
        }

        private void StartMatchmaking()
        {
            // Guards against a second show or a retry registering another listener while one
            // attempt is still pending.
            if (startMatchmakingCalled)
            {
                Debug.LogFormat("<color=#ff8000>{0}</color>", "DONT START MATCHMAKING, PREVENTING DOUBLE REGISTER");
                return;
            }
            startMatchmakingCalled = true;

            // Invokes the cancel callback from any earlier ListenOnce before a new one overwrites
            // the field, so only one match-start listener stays pending.
            cancelStartMatchListenerCallback.Dispatch();
            // The listener is registered before the start request is sent, so a quick reply cannot
            // arrive with nobody listening.
            multiplayerService.Reference.ListenOnce<MatchStartListener, MatchStartData>(
                matchStartData =>
                {
                    StartGame(matchStartData);
                },
                (errorCode, errorMessage) =>
                {
                    ShowMatchmakingError();
                },
                out cancelStartMatchListenerCallback);

            multiplayerService.Reference.SendStartMatchmaking();

            analyticsService.Reference.StartMatchmaking();

            Debug.LogFormat("<color=#ff8000>{0}</color>", "START MATCHMAKING");
        }

        /// <summary>
        /// Clearing the flag lets matchmaking start again the next time the window is shown.
        /// </summary>
        private void StartGame(MatchStartData matchStartData)
        {
            // Open Game Window///
            startMatchmakingCalled = false;
            gameService.Reference.StartGame(matchStartData);
        }

        private void OnCancelClicked()
        {
            // The status window stays up until OnMatchmakingCancelled hides it once the
            // cancellation is confirmed.
            StatusWindow.Show(new Promise(), true, 0f, true);

            multiplayerService.Reference.SendCancelMatchmaking();
        }

        /// <summary>
        /// Runs on the cancellation callback rather than on the button click, so cleanup waits for
        /// the confirmation.
        /// </summary>
        private void OnMatchmakingCancelled()
        {
            startMatchmakingCalled = false;
            cancelStartMatchListenerCallback.Dispatch();
            Debug.LogFormat("<color=#ff8000>{0}</color>", "MATCHMAKING WAS CANCELLED");
            analyticsService.Reference.CancelMatchmaking();
            StatusWindow.Hide();
            windowService.Reference.Open(WindowID.MainMenuWindow);
        }

        private void ShowMatchmakingError()
        {
            // Reset first so that the popup's retry button, which calls StartMatchmaking, gets
            // past the guard.
            startMatchmakingCalled = false;
            Debug.LogFormat("<color=#ff8000>{0}</color>", "MATCHMAKING FAILED");
            
            // When the window is no longer active, the failure is only logged and no popup
            // appears.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Button 1 retries matchmaking; button 2 takes the same cancel path as the cancel
            // button.
            InfoPopupConfigItem.MatchmakingError.Data
                .OverrideButton1Callback(StartMatchmaking)
                .OverrideButton2Callback(OnCancelClicked)
                .Show();
        }
    }
}
