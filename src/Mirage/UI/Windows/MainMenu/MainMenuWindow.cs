/*
 * Main menu window that wires play, social, shop, deck and system buttons to open other windows by
 * ID, storing a game type first for ranked, campaign and friends. Each show draws the selected
 * deck and the quest list, subscribes to language and quest-update events, and restarts a looping
 * DOTween sequence; each hide removes those subscriptions and pauses the sequence. A language
 * change runs hide then show. When the selected deck is missing, a starter deck is requested and
 * the deck button stays hidden until creation succeeds. Exit and back both go through a quit
 * confirmation popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.External;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.UI.Widgets.Ranking;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Sharing;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.UI.Windows.Feedback;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Web;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.UI.Widgets.Generic;
using Pelsara.Mirage.Multiplayer;
using DG.Tweening;
using System.Linq;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.UI.Widgets.Popups;

namespace Pelsara.Mirage.UI.Windows.MainMenu
{
	public class MainMenuWindow : Window, IOnWindowInitialized, IOnBackButtonPressed, IOnWindowShow, IOnWindowHide
	{
		private ServiceReference<GameDataService> gameDataService;
		private ServiceReference<Mirage.Multiplayer.Ranking.IRankingService> rankingService;
		private ServiceReference<IDeckManager> deckManager;
		private ServiceReference<QuestService> questService;
		private ServiceReference<ILocalizationService> localization;
		private ServiceReference<UserDataService> userDataService;
		private ServiceReference<AdBlockDetector> adBlockerDetector;

		[Header("Main Buttons")]
		[SerializeField]
		private Button rankedButton;
		[SerializeField]
		private Button campaignButton;
		[SerializeField]
		private RankDisplay rankedRewards;
		[SerializeField]
		private Button infoButton;
		[Header("Secondary Buttons")]
		[SerializeField]
		private Button friendsButton;
		[SerializeField]
		private Button questButton;
		[SerializeField]
		private Button shopButton;
		[SerializeField]
		private Button deckButton;
		[SerializeField]
		private Image deckImage;
		[SerializeField]
		private TextMeshProUGUI deckName;
		[Header("System Buttons")]
		[SerializeField]
		private Button kongButton;
		[SerializeField]
		private Button settingsButton;
		[SerializeField]
		private Button exitButton;
		[Header("Quest Tab")]
		[SerializeField]
		private LayoutGroup questLayoutGroup = default;
		[SerializeField]
		private GameObject questVisualizer = default;

		/// <summary>
		/// Built once in OnWindowInitialized; show rewinds and plays it and hide pauses it, so
		/// initialization must run before the first show.
		/// </summary>
		private Tween questTimerTween = default;

		public void OnWindowInitialized(Window window)
		{
			rankedButton.onClick.AddListener(OnRankedButtonClick);
			infoButton.onClick.AddListener(OnRankRewardsClick);
			campaignButton.onClick.AddListener(OnCampaignButtonClick);
			friendsButton.onClick.AddListener(OnFriendsButtonClick);
			deckButton.onClick.AddListener(OnDeckButtonClick);
			// The quest and shop buttons open their windows by ID without changing the game type.
			questButton.onClick.AddListener(() => windowService.Reference.Open(WindowID.QuestWindow));
			shopButton.onClick.AddListener(() => windowService.Reference.Open(WindowID.ShopWindow));

			// System buttons are optional in the scene; each one is wired only when it is
			// assigned.
			if (kongButton != null) {
				kongButton.onClick.AddListener(OnKongClick);
			}
			if (settingsButton != null) {
				settingsButton.onClick.AddListener(OnClickSettings);
			}
			if (exitButton != null) {
				exitButton.onClick.AddListener(OnClickExit);
			}

			System.Action updateTimerText = () =>
			{
				questService.Reference.GetResetTimespan();
			};

			// Using a timer over subscribing to the service, as we dont want to
			// register UI callbacks if it can be avioded, to not keep it from being freed by garbage collection.
			var questTimerTween = DOTween.Sequence();
			// With Restart looping, each pass runs the callback and then waits 0.1 seconds, so the
			// callback fires about ten times per second while the sequence plays.
			questTimerTween.SetLoops(int.MaxValue, LoopType.Restart);
			questTimerTween.AppendCallback(() => { updateTimerText(); });
			questTimerTween.AppendInterval(0.1f);
			// The local variable shadows the field; storing it here lets show and hide control the
			// same sequence.
			this.questTimerTween = questTimerTween;
		}

		public void OnWindowShow()
		{
			// Hands the screen sleep timeout back to the system setting whenever the menu is
			// shown.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Display();
			// These handlers are added without being removed first, so OnWindowHide must run
			// between shows to avoid duplicates.
			localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;
			questService.Reference.OnQuestsUpdatedEvent += DisplayQuests;

			// Rewind before Play restarts the sequence from its first step on every show.
			questTimerTween.Rewind();
			questTimerTween.Play();
		}

		public void OnWindowHide() {
			localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
			questService.Reference.OnQuestsUpdatedEvent -= DisplayQuests;

			questTimerTween.Pause();
		}

		public void Display()
		{
			DisplayDeck();
			DisplayQuests();
		}

		public void DisplayDeck()
		{
			var deckId = gameDataService.Reference.SelectedDeckID;
			DeckTemplate deck = deckManager.Reference.GetDeck(deckId);

			if (deck != null) {
				deckButton.gameObject.SetActive(true);
				deckImage.sprite = deck.Kingdom.GetVisuals().SmallDeckSprite.Get();
				deckName.text = deck.Name;
			}
			else {
				// The success callback calls DisplayDeck again, which looks the deck up anew by
				// the selected ID. The error callback only logs, so the deck button stays hidden.
				deckManager.Reference.CreateStarterDeck(
					(string _) => { DisplayDeck(); },
					() => { Debug.LogError("Starter Deck could not be created"); });
				deckButton.gameObject.SetActive(false);
			}
		}

		public void DisplayQuests()
		{
			var quests = questService.Reference.GetQuests();
			// Binds each QuestData to a QuestVisualizerSmall inside the quest layout group, using
			// questVisualizer as the template object.
			questLayoutGroup.Populate<QuestData, QuestVisualizerSmall>(quests, questVisualizer);
		}

		private void CheckForAdBlocker()
		{
			if (adBlockerDetector.Reference.AdBlockerIsActive()) {
				windowService.Reference.Open(WindowID.AdBlockerPopupWindow);
			}
		}

		/// <summary>
		/// Disabling hides the ranked rewards display and makes the ranked and campaign buttons
		/// non-interactive; enabling refreshes the display and makes both interactive again.
		/// </summary>
		public void SetGameplayButtonsEnabled(bool enabled)
		{
			if (enabled) {
				rankedRewards.RefreshDisplay();
			} else {
				rankedRewards.HideDisplay();
			}
			rankedButton.interactable = enabled;
			campaignButton.interactable = enabled;
		}

		/// <summary>
		/// The game type is stored in the game data service before the next window opens; the
		/// friends button stores Challenge the same way.
		/// </summary>
		private void OnRankedButtonClick()
		{
			gameDataService.Reference.GameType = GameType.Ranked;
			windowService.Reference.Open(WindowID.MatchmakingWindow);
		}

		private void OnCampaignButtonClick()
		{
			gameDataService.Reference.GameType = GameType.Campaign;
			windowService.Reference.Open(WindowID.CampaignGroupWindow);
		}

		private void OnFriendsButtonClick()
		{
			gameDataService.Reference.GameType = GameType.Challenge;
			windowService.Reference.Open(WindowID.FriendsWindow);
		}

		private void OnKongClick()
		{
			KongregateAPI kongregate = KongregateAPI.GetAPI();
			kongregate.Mobile.OpenKongregateWindow();
		}

		private void OnRankRewardsClick()
		{
			windowService.Reference.Open(WindowID.RankRewardsPopupWindow);
		}

		private void OnDeckButtonClick()
		{
			DeckTemplate deck = deckManager.Reference.GetDeck(gameDataService.Reference.SelectedDeckID);
			DeckEditWindow.Show(deck);
		}

		private void OnClickSettings()
		{
			windowService.Reference.Open(WindowID.OptionsWindow);
		}

		private void OnClickExit()
		{
			OnBackButtonPressed();
		}

		/// <summary>
		/// The exit button and device back share this path: a quit confirmation popup whose first
		/// button calls QuitGame.
		/// </summary>
		public void OnBackButtonPressed()
		{
			var infoPopupData = InfoPopupConfigItem.QuitGame.Data.OverrideButton1Callback(QuitGame);
			infoPopupData.Show();
		}

		private static void QuitGame()
		{
			// Application.Quit has no effect in the Unity editor, only in a built player.
			Application.Quit();
		}

		private void OnLanguageChanged(ILocalizationService localizationService)
		{
			// Hide then show re-registers the event handlers, redraws the deck and quests, and
			// restarts the quest sequence under the new language.
			OnWindowHide();
			OnWindowShow();
		}

		private void OnDestroy()
		{
			// Listeners added in OnWindowInitialized are cleared when the window object is
			// destroyed.
			rankedButton.onClick.RemoveAllListeners();
			campaignButton.onClick.RemoveAllListeners();
			infoButton.onClick.RemoveAllListeners();
			kongButton.RemoveOnClickListeners();
			settingsButton.RemoveOnClickListeners();
			exitButton.RemoveOnClickListeners();
		}
	}
}
