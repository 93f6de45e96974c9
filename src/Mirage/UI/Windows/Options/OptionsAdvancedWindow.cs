/*
 * Runs an options screen with a full-screen toggle, sound and music volume sliders, buttons for
 * support, EULA, credits and achievements, and version and user-ID text. Listeners are attached at
 * initialization and removed on destroy. UpdateCurrentState copies the music service volumes and
 * Screen.fullScreen into the controls. It runs at initialization, before each show, and from
 * Update whenever the real full-screen state differs from the cached one. Slider changes write
 * back to the music service, and the toggle goes through ResolutionService. Back either opens the
 * main menu or closes the window, depending on goToMainMenu.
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
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.GameActivities;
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
using Scripts.Utilities;
using TMPro;

namespace Pelsara.Mirage.UI.Windows.Options
{
    public class OptionsAdvancedWindow : Window, IOnWindowInitialized, IOnWindowShown, IOnBackButtonPressed
    {
        // serialized fields
        [SerializeField] private RectTransform popupContentRectTransform;
        [SerializeField] private TextButtonSubPrefab backButton;
        [SerializeField] private Toggle fullScreenToggle;
        [SerializeField] private Slider soundFxVolumeSlider;
        [SerializeField] private Slider musicVolumeSlider;
        /// <summary>
        /// Read by the HideIf attributes below; nothing else in this class reads it.
        /// </summary>
        [SerializeField] private bool isGameplayOptions;
        /// <summary>
        /// When true, back opens the main menu; when false, it just closes this window.
        /// </summary>
        [SerializeField] private bool goToMainMenu = true;

        [SerializeField, HideIf("isGameplayOptions", true)] private Button supportButton;
        [SerializeField, HideIf("isGameplayOptions", true)] private Button eulaButton;
        [SerializeField, HideIf("isGameplayOptions", true)] private Button creditsButton;
        [SerializeField, HideIf("isGameplayOptions", true)] private Button achievementsButton;

        [SerializeField] private TextMeshProUGUI clientVersionText;
        [SerializeField] private TextMeshProUGUI serverVersionText;
        [SerializeField] private TextMeshProUGUI userIDText;
        [SerializeField] private BuildServerConfigScriptableObject buildserverConfig;
        [SerializeField] private AudioMixer audioMixer;

        // fields
        private bool isFullScreen;

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<IAudioService> audioManager;
        private ServiceReference<IMusicService> musicManager;
        private ServiceReference<UserDataService> userDataService;
        protected ServiceReference<IPangaeaClient> pangeaService;
        private ServiceReference<IGameActivitiesProvider> gameActivitiesProvider;
        private ServiceReference<ResolutionService> resolutionService;

        private KongregateAPI kongregate = KongregateAPI.GetAPI();

        public void OnWindowInitialized(Window window)
        {
            backButton.Instance.Button.onClick.AddListener(OnBackButtonClicked);
            supportButton.
                AddOnClickListener(OnClickSupport);

            eulaButton.
                AddOnClickListener(OnClickEula);

            creditsButton.
                AddOnClickListener(OnClickCredits);

            achievementsButton.
                AddOnClickListener(OnClickAchievements);

            fullScreenToggle.onValueChanged.AddListener(OnFullScreenToggled);
            soundFxVolumeSlider.onValueChanged.AddListener(OnSoundFxSliderVolumeChanged);
            musicVolumeSlider.onValueChanged.AddListener(OnMusicSliderVolumeChanged);

            // Syncs the controls right after the listeners are attached. Setting the values fires
            // their callbacks, which write the same values back.
            UpdateCurrentState();
        }

        private void OnDestroy()
        {
            supportButton.
                RemoveOnClickListeners();

            eulaButton.
                RemoveOnClickListeners();

            creditsButton.
                 RemoveOnClickListeners();

            achievementsButton.
                 RemoveOnClickListeners();

            fullScreenToggle.onValueChanged.RemoveAllListeners();
            soundFxVolumeSlider.onValueChanged.RemoveAllListeners();
            musicVolumeSlider.onValueChanged.RemoveAllListeners();
        }

        public void OnWindowShown()
        {

            // Reads the service through Service<MultiplayerService>.Instance; this local shadows
            // the field of the same name.
            var multiplayerService = Service<MultiplayerService>.Instance;
            serverVersionText.text = multiplayerService.ServerVersion;

            // Example: bundleVersion "1.2", buildNumber 345 and environment "live" give "v1.2.345:
            // LIVE".
            clientVersionText.text = string.Format("v{0}.{1}: {2}", buildserverConfig.bundleVersion, buildserverConfig.buildNumber, pangeaService.Reference.Settings.CurrentEnvironment.ToUpper());

            userIDText.text = userDataService.Reference.UserData.UserID;
        }

        private void Update()
        {

            // Picks up full-screen changes made anywhere other than this toggle and refreshes the
            // controls to match.
            if (Screen.fullScreen != isFullScreen)
            {
                UpdateCurrentState();
            }
        }

        private void OnBackButtonClicked()
        {
            if (goToMainMenu)
            {
                windowService.Reference.Open(WindowID.MainMenuWindow);
            }
            else
            {
                Close();
            }
        }

        protected override void ShowSelf(Action callback)
        {

            // Refreshed before the base show so the controls are current once visible.
            UpdateCurrentState();


            base.ShowSelf(callback);
        }

        private void UpdateCurrentState()
        {
            soundFxVolumeSlider.value = musicManager.Reference.SoundVolume;
            musicVolumeSlider.value = musicManager.Reference.MusicVolume;
            // Must come before setting the toggle: the toggle's callback then sees a value equal
            // to the cache and returns early instead of calling SetFullScreen again.
            isFullScreen = Screen.fullScreen;
            fullScreenToggle.isOn = isFullScreen;
        }

        protected override void HideSelf(Action callback)
        {
            base.HideSelf(callback);
        }

        private void OnClickCredits()
        {
            windowService.Reference.Open(WindowID.CreditsWindow);
        }

        private void OnClickEula()
        {
            // Kong: EULA
            kongregate.Mobile.OpenKongregateWindow("terms");
        }

        /// <summary>
        /// Unlike EULA, support opens an external URL through Application.OpenURL rather than the
        /// KongregateAPI window.
        /// </summary>
        private void OnClickSupport()
        {
            // Kong: support linkout
            Application.OpenURL("https://support.example/hc/en-us");
        }

        private void OnFullScreenToggled(bool isFullScreen)
        {
            // The values match when UpdateCurrentState set the toggle itself, so SetFullScreen
            // runs only for a real user change.
            if (isFullScreen == this.isFullScreen)
                return;
            this.isFullScreen = isFullScreen;

            resolutionService.Reference.SetFullScreen (isFullScreen);
            fullScreenToggle.isOn = isFullScreen;
        }

        private void OnMusicSliderVolumeChanged(float volume)
        {
            // Called on every slider step, so the volume follows the drag live.
            musicManager.Reference.MusicVolume = volume;
        }

        private void OnSoundFxSliderVolumeChanged(float volume)
        {
            musicManager.Reference.SoundVolume = volume;
        }

        private void OnClickAchievements()
        {
            gameActivitiesProvider.Reference.ShowAchievements();
        }

        #region IOnBackButtonPressed implementation

        public void OnBackButtonPressed()
        {
            // Routes the hardware back button through the back button's onClick, so goToMainMenu
            // decides here too.
            backButton.Instance.Button.onClick.Invoke();
        }

        #endregion
    }
}
