/*
 * Runs a popup options screen with sound and music mute toggles, an optional 60 FPS toggle,
 * buttons for support, EULA, credits and achievements, version and user-ID text, and sign-in
 * icons. Initialization wires the listeners and falls back to the sub-prefab's close button when
 * none is assigned. ShowSelf syncs the controls and slides the panel down from above. HideSelf
 * slides it down out of view and only then hands over to the base hide. OnWindowShown records the
 * focused window for the close path and fills in the info and icons.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.BuildAutomation;
using Pelsara.Framework.Commands;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.GameActivities;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Framework.Attributes;
using UnityEngine.Audio;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Obbetro;
using Pelsara.Pangaea.Client;
using Pelsara.Mirage.Graphics;
using TMPro;
using Pelsara.Mirage.UI.Widgets.Windows;
using Scripts.Utilities;

namespace Pelsara.Mirage.UI.Windows.Options
{
    public class OptionsWindow : Window, IOnWindowInitialized, IOnWindowShown, IOnBackButtonPressed
    {
        // constants
        public const string EULA_KEY = "terms";
        public const string SUPPORT_KEY = "support";
        private const string SFX_VOLUME_PARAMETER = "SFXVolume";

        [SerializeField] private RectTransform popupContentRectTransform;
        [SerializeField] private Toggle soundsFXToggle;
        [SerializeField] private Toggle musicToggle;
        /// <summary>
        /// Optional; every use checks it for null first.
        /// </summary>
        [SerializeField] private Toggle sixtyFpsToggle;
        /// <summary>
        /// Optional label, visible only while the frame rate is capped at 60.
        /// </summary>
        [SerializeField] private GameObject sixtyFpsLabel;
        [SerializeField] private bool isGameplayOptions;

        [SerializeField, HideIf("isGameplayOptions", true)] private Button supportButton;
        [SerializeField, HideIf("isGameplayOptions", true)] private Button eulaButton;
        [SerializeField, HideIf("isGameplayOptions", true)] private Button creditsButton;
        [SerializeField, HideIf("isGameplayOptions", true)] private Button achievementsButton;


        /// <summary>
        /// May be left unassigned; initialization then takes the close button from
        /// popupWindowSubPrefab.
        /// </summary>
        [SerializeField] private Button closeButton;
        [SerializeField] private Pelsara.Mirage.UI.Widgets.Windows.PopupWindowSubPrefab popupWindowSubPrefab;

        [SerializeField] private TextMeshProUGUI clientVersionText;
        [SerializeField] private TextMeshProUGUI serverVersionText;
        [SerializeField] private TextMeshProUGUI userIDText;
        [SerializeField] private TextMeshProUGUI guestNotification;
        [SerializeField] private Image gameCenterIcon;
        [SerializeField] private Image googlePlayIcon;
        [SerializeField] private Image kongIcon;
        [SerializeField] private BuildServerConfigScriptableObject buildserverConfig;
        [SerializeField] private AudioMixer audioMixer;

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<IAudioService> audioManager;
        private ServiceReference<IMusicService> musicManager;
        private ServiceReference<UserDataService> userDataService;
        protected ServiceReference<IPangaeaClient> pangeaService;
        private ServiceReference<IGameActivitiesProvider> gameActivitiesProvider;

        /// <summary>
        /// Taken from FocussedWindow in OnWindowShown; reopened by OnClickClose when this window is
        /// not on the Popup layer.
        /// </summary>
        private IWindow previousWindow;

        private KongregateAPI kongregate = KongregateAPI.GetAPI();

        public void OnWindowInitialized(Window window)
        {
            soundsFXToggle.onValueChanged.AddListener(OnSoundFXToggleChanged);
            musicToggle.onValueChanged.AddListener(OnMusicToggleChanged);

            if (sixtyFpsToggle != null)
                sixtyFpsToggle.onValueChanged.AddListener(OnSixtyFpsToggleChanged);

            supportButton.
                AddOnClickListener(OnClickSupport);

            eulaButton.
                AddOnClickListener(OnClickEula);

            creditsButton.
                AddOnClickListener(OnClickCredits);

            achievementsButton.
                AddOnClickListener(OnClickAchievements);

            if (closeButton == null)
            {
                closeButton = popupWindowSubPrefab.Instance.CloseButton;
            }

            // Comes after the fallback so the listener lands on whichever button is in use;
            // OnDestroy and OnBackButtonPressed use the same field.
            closeButton.onClick.AddListener(OnClickClose);

            // Setting the toggles here fires their callbacks with the values just read, which
            // writes them back unchanged.
            UpdateCurrentState();
        }

        public void OnWindowShown()
        {
            previousWindow = windowService.Reference.FocussedWindow;

            var multiplayerService = Service<MultiplayerService>.Instance;
            serverVersionText.text = multiplayerService.ServerVersion;

            clientVersionText.text = string.Format("v{0}.{1}: {2}", buildserverConfig.bundleVersion, buildserverConfig.buildNumber, pangeaService.Reference.Settings.CurrentEnvironment.ToUpper());

            userIDText.text = userDataService.Reference.UserData.UserID;

            // Fetches the API again rather than using the kongregate field; both come from
            // KongregateAPI.GetAPI().
            bool isGuest = KongregateAPI.GetAPI().Services.IsGuest();
            bool isGooglePlayGamesAuthenticated = Service<IGameActivitiesProvider>.Instance.IsLoggedIn;

            // Both platform icons are hidden first; only the Google Play one can be turned back
            // on, so the Game Center icon stays hidden here.
            googlePlayIcon.gameObject.SetActive(false);
            gameCenterIcon.gameObject.SetActive(false);
            googlePlayIcon.gameObject.SetActive(isGooglePlayGamesAuthenticated);
            kongIcon.gameObject.SetActive(!isGuest);

            // Shown only for a guest who is not signed in to Google Play Games. Example: a guest
            // who is signed in sees the Google Play icon and no notice.
            guestNotification.gameObject.SetActive(isGuest && !isGooglePlayGamesAuthenticated);
        }

        private void OnDestroy()
        {
            soundsFXToggle.onValueChanged.RemoveAllListeners();
            musicToggle.onValueChanged.RemoveAllListeners();

            supportButton.
                RemoveOnClickListeners();

            eulaButton.
                RemoveOnClickListeners();

            creditsButton.
                 RemoveOnClickListeners();

            achievementsButton.
                 RemoveOnClickListeners();

            closeButton.onClick.RemoveAllListeners();
        }

        private void OnClickClose()
        {
            // As a popup it just closes; on any other layer it opens the window that was focused
            // when this one was shown.
            if (Layer == WindowLayer.Popup)
            {
                windowService.Reference.Close(this);
            }
            else
            {
                windowService.Reference.Open(previousWindow);
            }
        }

        protected override void ShowSelf(Action callback)
        {
            UpdateCurrentState();

            // Starts the content 1800 units above and tweens it to 0 over 0.5s with OutCirc.
            // SetUpdate(true) runs the tween on unscaled time, so it still plays when
            // Time.timeScale is 0.
            popupContentRectTransform.anchoredPosition = new Vector2(0f, 1800f);
            base.ShowSelf(callback);

            popupContentRectTransform.DOAnchorPosY(0f, 0.5f).SetEase(Ease.OutCirc).SetUpdate(true);
        }

        private void UpdateCurrentState()
        {
            // The toggles mean "enabled", so they show the inverse of the muted flags.
            soundsFXToggle.isOn = !musicManager.Reference.IsSoundMuted;
            musicToggle.isOn = !musicManager.Reference.IsMusicMuted;
            bool isSixtyFps = FrameRateUtil.FrameRate == FrameRateUtil.FrameRatePreference.CappedAt60;
            if (sixtyFpsToggle != null)
            {
                sixtyFpsToggle.isOn = isSixtyFps;
            }
            if (sixtyFpsLabel != null)
            {
                sixtyFpsLabel.active = isSixtyFps;
            }
        }
        
        protected override void HideSelf(Action callback)
        {
            // Slides the content 1800 units down over 0.25s and calls base.HideSelf only when that
            // finishes, so the window and its callback wait for the animation.
            popupContentRectTransform.DOAnchorPosY(-1800f, 0.25f).SetEase(Ease.InCirc).SetUpdate(true)
            .OnComplete(
                () => {
                    base.HideSelf(callback);
                });
        }

        private void OnClickCredits()
        {
            windowService.Reference.Open(WindowID.CreditsWindow);
        }

        private void OnClickEula()
        {
            // Kong: EULA
            kongregate.Mobile.OpenKongregateWindow(EULA_KEY);
        }

        private void OnClickSupport()
        {
            // Kong: support linkout
            kongregate.Mobile.OpenKongregateWindow(SUPPORT_KEY);
        }

        private void OnSixtyFpsToggleChanged(bool isOn)
        {
            // On means capped at 60 and off means capped at 30; there is no other choice here.
            if (isOn)
            {
                FrameRateUtil.FrameRate = FrameRateUtil.FrameRatePreference.CappedAt60;
            }
            else
            {
                FrameRateUtil.FrameRate = FrameRateUtil.FrameRatePreference.CappedAt30;
            }
            // Re-syncs the controls so the label follows the new preference. Setting the toggle to
            // the value it already has does not fire this handler again.
            UpdateCurrentState();
        }

        private void OnMusicToggleChanged(bool isOn)
        {
            // Stored inverted, since the toggle shows "enabled" and the service stores "muted".
            musicManager.Reference.IsMusicMuted = !isOn;
        }

        private void OnSoundFXToggleChanged(bool isOn)
        {
            musicManager.Reference.IsSoundMuted = !isOn;
        }

        private void OnClickAchievements()
        {
            gameActivitiesProvider.Reference.ShowAchievements();
        }

        #region IOnBackButtonPressed implementation

        public void OnBackButtonPressed()
        {
            // Routes the hardware back button through the close button, so it follows the same
            // popup or previous-window logic.
            closeButton.onClick.Invoke();
        }

        #endregion
    }
}
