/*
 * Main-menu user panel showing the display name and, when their labels are assigned, the level,
 * base health and a progress bar, plus a guest-only notification and change-name button. Each
 * window show rebinds Display to the user data's name and level change events and to language
 * changes, then draws once. For guests, the change-name button opens the Kongregate window.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.External;
using Pelsara.Obbetro;
using static Pelsara.Mirage.Client.Data.GameDataService;

namespace Pelsara.Mirage.UI.Windows.MainMenu
{
	public class UserDataDisplay : MonoBehaviour, IOnWindowShow, IOnWindowInitialized
	{
		[SerializeField]
		private TextMeshProUGUI userName;
		[SerializeField]
		private TextMeshProUGUI levelLabel;
		[SerializeField]
		private TextMeshProUGUI baseHealth;
		[SerializeField]
		private TextMeshProUGUI guestNotification;
		[SerializeField]
		private Button changeNameButton;
		[SerializeField]
		private string levelKey;
		[SerializeField]
		private Image expBar;

		private ServiceReference<MultiplayerService> multiplayerService;
		private ServiceReference<UserDataService> userDataService;
		private ServiceReference<ILocalizationService> localizationService;

		/// <summary>
		/// The level argument is unused because Display rereads everything from the user data
		/// service.
		/// </summary>
		private void OnLevelChanged(Level level)
		{
			Display();
		}

		public void OnWindowInitialized(Window window)
		{
			if (changeNameButton != null) {
				changeNameButton.onClick.AddListener(OnDisplaynameChangeClicked);
			}
		}

		public void OnWindowShow()
		{
			// Each handler is removed before it is added, so repeated shows leave exactly one
			// subscription per event.
			var userData = userDataService.Reference.UserData;
			userData.OnDisplayNameChanged -= OnDisplayNameChanged;
			userData.OnDisplayNameChanged += OnDisplayNameChanged;

			userData.OnLevelChanged -= OnLevelChanged;
			userData.OnLevelChanged += OnLevelChanged;

			localizationService.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
			localizationService.Reference.OnLanguageChangeEvent += OnLanguageChanged;
			Display();
		}

		private void OnLanguageChanged(ILocalizationService obj)
		{
			Display();
		}

		private void OnDisplaynameChangeClicked()
		{
			KongregateAPI kongregate = KongregateAPI.GetAPI();
			kongregate.Mobile.OpenKongregateWindow();
		}

		private void OnDisplayNameChanged(string newUserName)
		{
			Display();
		}

		private void Display()
		{
			KongregateAPI kongregate = KongregateAPI.GetAPI();
			// Guest status is read from Kongregate on each redraw; the notification and
			// change-name button show only for guests, and each one is optional.
			if (kongregate.Services.IsGuest()) {
				if (guestNotification != null) {
					guestNotification.gameObject.SetActive(true);
				}
				if (changeNameButton != null) {
					changeNameButton.gameObject.SetActive(true);
				}
			} else {
				if (guestNotification != null) {
					guestNotification.gameObject.SetActive(false);
				}
				if (changeNameButton != null) {
					changeNameButton.gameObject.SetActive(false);
				}
			}

			userName.text = userDataService.Reference.UserData.DisplayName;
			if (levelLabel != null) {
				levelLabel.text = userDataService.Reference.UserData.Level.ToString();
			}
			if (baseHealth != null) {
				baseHealth.text = userDataService.Reference.UserData.BaseHealth.ToString();
			}

			// Everything above is drawn even without an exp bar; only the progress calculation
			// depends on it.
			if (expBar == null) {
				return;
			}

			var hpLevel = userDataService.Reference.UserData.BaseHealth;
			var levelIndex = userDataService.Reference.UserData.Level.LevelIndex;
			var experience = userDataService.Reference.UserData.Experience;

			// The level config derives progress toward the next health increase from base health,
			// level index and experience.
			var progress = userDataService.Reference.LevelConfig.GetProgressToNextHpIncrease(hpLevel, levelIndex, experience);
			// A negative progress hides the bar's parent object. Unity clamps fillAmount to the
			// range 0 to 1, so a progress of 0.4 fills 40 percent of the bar.
			expBar.transform.parent.gameObject.SetActive(progress >= 0);
			expBar.fillAmount = progress;
		}
	}
}
