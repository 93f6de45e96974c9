/*
 * Searches for another player by the typed name and lets the user send them a friend request. A
 * search registers a one-shot FriendFoundListener promise and then sends the find request. A found
 * player is shown, and the add button is enabled unless that player is the user or is already in
 * the friends list; a failure shows a not-found message. Adding sends the request, adds the player
 * to the local friends list and clears the result. If the player currently shown sends the user a
 * friend request, the add button is disabled and an already-in-list message appears.
 */
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class FriendSearch : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
	{
		[Space]
		[SerializeField]
		private Button searchButton;

		[SerializeField]
		private Button addButton;

		[SerializeField]
		private InputFieldSubPrefab inputField;

		[SerializeField]
		private GameObject friendVisualizer;

		[SerializeField]
		private CanvasGroup friendCanvas;

		[SerializeField]
		private TMP_Text friendNameLabel;

		[SerializeField]
		private TextMeshProUGUI messageText;

		[SerializeField]
		private GameObject messageObject;

		/// <summary>
		/// Player from the last successful search; null when there is nothing to add. OnAddClick
		/// reads it.
		/// </summary>
		private IFriendData friendData;

		private ServiceReference<ILocalizationService> localization;

		private ServiceReference<MultiplayerService> multiplayerService;

		private ServiceReference<FriendsService> friendsService;

		private ServiceReference<UserDataService> userDataService;

		public void OnWindowInitialized(Window window)
		{
			searchButton.onClick.AddListener(OnSearchClick);
			addButton.onClick.AddListener(OnAddClick);
			inputField.Instance.OnInputChangedEvent += OnInputChanged;
			multiplayerService.Reference.GetListener<FriendRequestListener>().AddCallback(OnFriendRequest);
		}

		private void OnFriendRequest(IFriendData friendData)
		{
			if (this.friendData != null && this.friendData.UserId == friendData.UserId)
			{
				this.friendData = null;
				UpdateFriendVisualizer();
				addButton.interactable = false;
				UpdateMessage("friends_search_already_in_list");
			}
		}

		private void OnInputChanged(string inputValue)
		{
			// Search stays disabled while the field is empty.
			searchButton.interactable = inputValue.Length > 0;
		}

		public void OnWindowShow()
		{
			inputField.Instance.SetPlaceholderText(localization.Reference.GetString("friends_search_field_template", null));
			inputField.Instance.SetText("");
			searchButton.interactable = false;
			friendData = null;
			UpdateFriendVisualizer();
		}

		public void OnWindowHide()
		{
			searchButton.interactable = false;
		}

		private void OnSearchClick()
		{
			// The listener is set up before SendFriendFind below, so it is in place before the
			// request goes out.
			multiplayerService.Reference.ListenOnce<FriendFoundListener, IFriendData>().Then(delegate(IFriendData foundFriendData)
			{
				friendData = foundFriendData;
				UpdateFriendVisualizer(foundFriendData);
				// The user's own ID is converted to a string for the comparison, because friend
				// IDs are compared as strings.
				if (friendData.UserId == userDataService.Reference.UserData.UserID.ToString())
				{
					addButton.interactable = false;
					UpdateMessage("friends_search_self");
				}
				else if (friendsService.Reference.Friends.FirstOrDefault((IFriendData f) => f.UserId == friendData.UserId) != null)
				{
					addButton.interactable = false;
					UpdateMessage("friends_search_already_in_list");
				}
				else
				{
					inputField.Instance.SetText("");
					addButton.interactable = true;
					UpdateMessage(null);
				}
			}).Catch(delegate
			{
				friendData = null;
				UpdateFriendVisualizer();
				addButton.interactable = false;
				UpdateMessage("friends_search_not_found");
			});
			string text = inputField.Instance.GetText();
			multiplayerService.Reference.SendFriendFind(text);
		}

		private void OnAddClick()
		{
			multiplayerService.Reference.SendFriendRequest(friendData.UserId);
			friendsService.Reference.AddFriend(friendData);
			UpdateMessage("friends_friend_added");
			friendData = null;
			addButton.interactable = false;
			UpdateFriendVisualizer();
		}

		private void UpdateMessage(string message)
		{
			// A null or empty key hides the message and shows the friend card; any other key is
			// looked up in localization and shown in place of the card.
			friendVisualizer.SetActive(string.IsNullOrEmpty(message));
			messageObject.SetActive(!string.IsNullOrEmpty(message));
			messageText.gameObject.SetActive(!string.IsNullOrEmpty(message));
			if (!string.IsNullOrEmpty(message))
			{
				messageText.text = localization.Reference.GetString(message, null);
			}
		}

		private void UpdateFriendVisualizer(IFriendData friendData = null)
		{
			// With no friend the card is hidden. Otherwise its name is set, and it fades in from
			// zero while sliding in from a 200-unit offset with an overshoot ease.
			friendVisualizer.SetActive(friendData != null);
			if (friendData == null)
			{
				friendCanvas.DOFade(1f, 0.3f);
				friendCanvas.transform.DOLocalMoveY(friendCanvas.transform.position.y + 200f, 0.3f, false).From();
				return;
			}
			friendNameLabel.text = friendData.Name;
			friendCanvas.alpha = 0f;
			friendCanvas.DOFade(1f, 0.3f);
			friendCanvas.transform.DOLocalMoveY(friendCanvas.transform.position.y - 200f, 0.3f, false).From().SetEase(Ease.OutBack);
		}
	}
}
