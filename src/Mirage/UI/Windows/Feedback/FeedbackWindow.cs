/*
 * Decides at each game scene start whether to ask the player for feedback, and if so shows a short
 * localized question dialog the next time the main menu appears after a game win. OnGameSceneStart
 * reads GeneralConfig and asks FeedbackController. A yes subscribes to the WinGameTransition start
 * event. That handler then waits for the main menu window's show event, and the show handler opens
 * this window and records the request. Each dialog step is one ShowPopup call with a text key and
 * button callbacks, reusing a pooled list of TextButton instances. Every answer path ends by
 * closing the window.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.TweakPanel;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Native.CrossPlatform;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Widgets.Buttons;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Feedback
{
    [TweakableClass("General")]
    public class FeedbackWindow : Window, IOnGameSceneStart
    {
        private FeedbackController feedbackController;
        private KongregateAPI kongregate = KongregateAPI.GetAPI();
        private ServiceReference<GameStateMachine> gameStateMachine = new ServiceReference<GameStateMachine>();
        private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        private ServiceReference<ITweakPanelService> tweakPanelService = new ServiceReference<ITweakPanelService>();
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        [SerializeField] private TextMeshProUGUI textField = default;
        [SerializeField] private TextButton buttonPrefab = default;
        [SerializeField] private Transform buttonRoot = default;
        /// <summary>
        /// Pool of spawned buttons; it only grows, and ShowPopup reuses entries by index and hides
        /// the rest.
        /// </summary>
        private List<TextButton> buttons = new List<TextButton>();

        public void OnGameSceneStart()
        {
            // In debug builds the instance is registered with the tweak panel, which exposes
            // StartFeedbackSequence through its TweakAction attribute.
            if(Debug.isDebugBuild)
            {
                tweakPanelService.Reference.RegisterTweakableObject(this);
            }

            feedbackController = new FeedbackController();

            bool activeValue;
            // GetFeedbackActive returns whether config supplied a setting, and puts the setting
            // itself in activeValue. Without config the prompt stays enabled and uses 3 active
            // days within a 7 day period. With config, both the switch and the day counts come
            // from it; for example, config present with activeValue false gives fallbackActive
            // false and no prompt.
            bool feedbackWindowActive = GeneralConfig.GetFeedbackActive(out activeValue);
            bool fallbackActive = !feedbackWindowActive || activeValue;
            int feedbackActiveDaysNeeded = feedbackWindowActive ? GeneralConfig.GetFeedbackActiveDaysNeeded() : 3;
            int feedbackCheckPeriodDays = feedbackWindowActive ? GeneralConfig.GetFeedbackCheckPeriodDays() : 7;

            // The controller is only consulted when the prompt is enabled, because &&
            // short-circuits.
            bool shouldAskFeedback = fallbackActive && feedbackController.ShouldAskFeedback(feedbackActiveDaysNeeded, feedbackCheckPeriodDays);
            if (shouldAskFeedback)
            {
                // Nothing is shown yet; the prompt waits for the next game win.
                var transition = gameStateMachine.Reference.GetTransition<WinGameTransition>();
                transition.OnStartTransitionEvent += OnWinGameTransition;
            }
        }

        private void OnWinGameTransition()
        {
            var transition = gameStateMachine.Reference.GetTransition<WinGameTransition>();
            // Unsubscribing first makes this handler one-shot, so later wins add no further main
            // menu hooks.
            transition.OnStartTransitionEvent -= OnWinGameTransition;

            var window = windowService.Reference.GetWindow(WindowID.MainMenuWindow);

            // Removing before adding keeps a single subscription even if this runs twice before
            // the menu appears.
            window.OnShowEvent -= OnShowMainMenuEvent;
            window.OnShowEvent += OnShowMainMenuEvent;
        }

        private void OnShowMainMenuEvent(IWindow window)
        {
            // Looks up the main menu window again to drop this one-shot subscription from it.
            window = windowService.Reference.GetWindow(WindowID.MainMenuWindow);
            window.OnShowEvent -= OnShowMainMenuEvent;

            StartFeedbackSequence();
            // Tells the controller the request was made, once the dialog is up.
            feedbackController.AskedForReview();
        }

        [TweakAction]
        private void StartFeedbackSequence()
        {
            windowService.Reference.Open(ID);

            // First step: a yes goes to OpenLikeQuestion, a no goes to OpenDislikeQuestion.
            ShowPopup("feedback_start",
                new ButtonData("feedback_yes", null, OpenLikeQuestion),
                new ButtonData("feedback_notreally", null, OpenDislikeQuestion));
        }

        private void OpenLikeQuestion()
        {
            ShowPopup("feedback_yesresponse",
                new ButtonData("feedback_agreerating", null, OpenStoreRatingPage),
                new ButtonData("feedback_norating", null, ClosePopup));
        }

        private void OpenDislikeQuestion()
        {
            // Unhappy players get three choices: support, rating anyway, or cancel.
            ShowPopup("feedback_noresponse",
                new ButtonData("feedback_leavefeedback", null, OpenEmailPopup),
                new ButtonData("feedback_rate", null, OpenStoreRatingPage),
                new ButtonData("generic_cancel", null, ClosePopup));
        }

        private void OpenStoreRatingPage()
        {
            StorePage.OpenReviewPage();
            Close();
        }

        private void OpenEmailPopup()
        {
            // Opens the support view through the Mobile API of the kongregate field, then closes
            // the dialog.
            kongregate.Mobile.OpenKongregateWindow("support");
            Close();
        }

        private void ClosePopup()
        {
            Close();
        }

        private void ShowPopup(string text, params ButtonData[] buttonData)
        {
            // text is a localization key, not display text.
            textField.text = localization.Reference.GetString(text);
            // Hiding every pooled button first means a popup with fewer buttons than the last
            // leaves the extras inactive. For example, after the three-button dislike step, a
            // two-button step shows buttons 0 and 1 and keeps 2 hidden.
            ResetButtons();

            int dataLength = buttonData.Length;
            for (int i = 0; i < dataLength; i++)
            {
                TextButton button;
                if (i >= buttons.Count)
                {
                    // New buttons are only created when the pool is shorter than this popup's
                    // button count.
                    button = Instantiate(buttonPrefab);
                    buttons.Add(button);

                    // worldPositionStays false keeps the prefab's local layout values under
                    // buttonRoot.
                    button.transform.SetParent(buttonRoot, false);
                }
                else
                {
                    button = buttons[i];
                }

                button.SetData(buttonData[i]);
                button.gameObject.SetActive(true);
            }
        }

        private void ResetButtons()
        {
            int count = buttons.Count;
            for (int i = 0; i < count; i++)
            {
                buttons[i].ResetData();
                buttons[i].gameObject.SetActive(false);
            }
        }
    }
}
