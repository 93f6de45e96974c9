/*
 * Friends window that shows the local user's ID, lists friends from the friends service, and
 * switches between a friend-list panel and an add-friend panel through two toggles. Each show
 * resubscribes Display to the service's list-updated event, opens the add panel when there are no
 * friends, and rebuilds the visualizers. The remove-mode toggle is remembered in a field and
 * pushed to every visualizer, both when it is flipped and after each rebuild. Close and back open
 * the main menu; share sends a localized message carrying the user ID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows.MainMenu;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Sharing;
using TMPro;

namespace Pelsara.Mirage.UI.Windows.Friends
{
	public class FriendsWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
	{
		private ServiceReference<MultiplayerService> multiplayerService;
		private ServiceReference<UserDataService> userdataService;
		private ServiceReference<FriendsService> friendsService;
		private ServiceReference<ILocalizationService> localization;
		protected ServiceReference<IWindowService> windowManager;
		[SerializeField]
		private TextButtonSubPrefab closeButton;
		[SerializeField]
		private FriendVisualizer friendsVisualizer = default;
		[SerializeField]
		private LayoutGroup friendsLayoutGroup = default;
		[SerializeField]
		private GameObject mainContent = default;
		[SerializeField]
		private GameObject addContent = default;
		[SerializeField]
		private Toggle mainContentButton = default;
		[SerializeField]
		private Toggle addFriendButton = default;
		[SerializeField]
		private Toggle removeButton = default;
		[SerializeField]
		private Button shareButton = default;
		[SerializeField]
		private TMP_Text playerId = default;
		/// <summary>
		/// Filled by Display from the layout group's result; it stays null until the first show.
		/// </summary>
		private List<FriendVisualizer> friendVisualizers;

		/// <summary>
		/// Last value of the remove toggle, reapplied to freshly built visualizers in Display.
		/// </summary>
		private bool removeToggle;

		public void OnWindowInitialized(Window window)
		{
			closeButton.Instance.Button.onClick.AddListener(OnClickClose);
			mainContentButton.onValueChanged.AddListener(OnMainContentToggle);
			addFriendButton.onValueChanged.AddListener(OnAddFriendToggle);
			removeButton.onValueChanged.AddListener(OnRemoveToggle);

			if (shareButton != null) {
				shareButton.onClick.AddListener(OnShareClick);
			}
		}

		private void OnMainContentToggle(bool toggle)
		{
			ShowMainContent();
		}

		private void OnAddFriendToggle(bool toggle)
		{
			ShowAddContent();
		}

		public void OnWindowShow()
		{
			// Removing first keeps repeated shows from stacking duplicate Display handlers;
			// removing an absent handler from a C# event does nothing.
			friendsService.Reference.FriendsListUpdated -= Display;
			friendsService.Reference.FriendsListUpdated += Display;

			playerId.text = userdataService.Reference.UserData.UserID;

			// Setting isOn drives the panel switch through the listeners added in
			// OnWindowInitialized; Unity fires onValueChanged only when the value actually
			// changes.
			if (friendsService.Reference.Friends.Count() == 0) {
				addFriendButton.isOn = true;
			} else {
				mainContentButton.isOn = true;
			}

			Display();
		}

		private void Display()
		{
			// The returned list is kept so UpdateRemoveToggle reaches the same visualizers, and
			// remove mode is applied here because entries may be rebuilt.
			friendVisualizers = friendsLayoutGroup.Update<IFriendData, FriendVisualizer>(friendsService.Reference.Friends.ToList(), friendsVisualizer.gameObject);
			for (int i = 0; i < friendVisualizers.Count; i++) {
				friendVisualizers[i].SetRemoveFunctionality(removeToggle);
			}
		}

		private void ShowMainContent()
		{
			addContent.SetActive(false);
			mainContent.SetActive(true);
		}

		private void ShowAddContent()
		{
			addContent.SetActive(true);
			mainContent.SetActive(false);
		}

		/// <summary>
		/// Turning remove mode on also forces the friend-list panel visible, so the removable
		/// entries can be seen; turning it off leaves the current panel.
		/// </summary>
		private void OnRemoveToggle(bool toggle)
		{
			removeToggle = toggle;
			UpdateRemoveToggle();
			if (toggle) {
				ShowMainContent();
			}
		}

		private void UpdateRemoveToggle()
		{
			for (int i = 0; i < friendVisualizers.Count; i++) {
				friendVisualizers[i].SetRemoveFunctionality(removeToggle);
			}
		}

		/// <summary>
		/// Goes straight to the main menu window through the static service accessor, not the
		/// windowManager field.
		/// </summary>
		private void OnClickClose()
		{
			var windowService = Service<IWindowService>.Instance;
			windowService.Open(windowService.GetWindow<MainMenuWindow>());
		}

		private void OnShareClick()
		{
			// The localized format string receives the user ID as its only format argument.
			var shareText = string.Format(localization.Reference.GetString("friends_id_shareid"), userdataService.Reference.UserData.UserID);
			SharePlugin.Instance.Share(shareText, "User ID", null);
		}

		/// <summary>
		/// Runs the close button's click event, so OnClickClose and any other listeners on that
		/// button are invoked.
		/// </summary>
		public void OnBackButtonPressed()
		{
			closeButton.Instance.Button.onClick.Invoke();
		}
	}
}
