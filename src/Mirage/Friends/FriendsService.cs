/*
 * Keeps the local friends list in step with the multiplayer server and runs friend challenges in
 * both directions. OnRegister hooks server listeners, the friends deeplink and the socket open
 * event. Server pushes and local actions both edit one dictionary keyed by user id and then raise
 * FriendsListUpdated. The friendUpdatesEnabled flag is shared state: it gates incoming challenges
 * and is sent to the server again on reconnect and after an accepted request. Challenges chain
 * one-shot listeners whose cancel actions are handed between callbacks, so the listeners that are
 * still waiting get removed once a challenge is settled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Deeplink;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Obbetro;
using Obbetro;
using Promises;

namespace Pelsara.Mirage.Friends
{
	public class FriendsService: IOnRegister
	{
		private ServiceReference<MultiplayerService> multiplayerService;
		private ServiceReference<DeeplinkService> deeplinkService;
		private ServiceReference<UserDataService> userDataService;
		private ServiceReference<IGameService> gameService;
		private ServiceReference<IObbetroClient> socketClient;
		private ServiceReference<ILocalizationService> localization;
		private ServiceReference<GameDataService> gameData;

		/// <summary>
		/// Keyed by user id, so one entry per friend; a later add for the same id replaces the
		/// earlier entry.
		/// </summary>
		private Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
		/// <summary>
		/// Local copy of what was last sent through SetFriendUpdatesEnabled; the server is told
		/// again whenever it may have lost the setting.
		/// </summary>
		private bool friendUpdatesEnabled;

		public event Action FriendsListUpdated;

		public bool AreFriendUpdatesEnabled => this.friendUpdatesEnabled;

		public IEnumerable<IFriendData> Friends
		{
			get
			{
				// Each read builds and sorts a new list, so callers get a snapshot that later
				// server updates will not change.
				var friendsList = friends.Values.Cast<IFriendData>().ToList();
				friendsList.Sort(CompareFriends);

				return friendsList;
			}
		}

		/// <summary>
		/// Sort order: when both friends rank above Offline they are ordered by name alone and
		/// ListStatus is ignored. Otherwise a higher ListStatus comes first. With equal ListStatus,
		/// non-offline friends come first and name breaks ties. Example: A online with a lower
		/// ListStatus and B offline with a higher one puts B first, because the first check fails
		/// when B is offline.
		/// </summary>
		private int CompareFriends(IFriendData a, IFriendData b)
		{
			if (a.AvailabilityStatus > FriendAvaiabilityStatus.Offline && b.AvailabilityStatus > FriendAvaiabilityStatus.Offline)
			{
				return a.Name.CompareTo(b.Name);
			}

			if (a.ListStatus == b.ListStatus)
			{
				if (a.AvailabilityStatus == FriendAvaiabilityStatus.Offline && b.AvailabilityStatus != FriendAvaiabilityStatus.Offline) { return 1; }
				if (b.AvailabilityStatus == FriendAvaiabilityStatus.Offline && a.AvailabilityStatus != FriendAvaiabilityStatus.Offline) { return -1; }

				return a.Name.CompareTo(b.Name);
			}

			return a.ListStatus > b.ListStatus ? -1 : 1;
		}

		/// <summary>
		/// Runs once at registration; each callback below edits the friends dictionary or starts
		/// the challenge flow.
		/// </summary>
		void IOnRegister.OnRegister()
		{
			var multiplayer = this.multiplayerService.Reference;
			multiplayer.GetListener<FriendListStatusListener>()       .AddCallback(this.OnFriendListStatus);
			multiplayer.GetListener<FriendStatusUpdateListener>()     .AddCallback(this.OnFriendStatusUpdate);
			multiplayer.GetListener<FriendRequestListener>()          .AddCallback(this.OnFriendRequest);
			multiplayer.GetListener<FriendRequestResponseListener>()  .AddCallback(this.OnFriendRequestResponse);
			multiplayer.GetListener<FriendChallengeListener>()        .AddCallback(this.OnFriendChallenge);
			multiplayer.GetListener<FriendUnfriendedListener>()       .AddCallback(this.OnFriendUnfriended);
			this.deeplinkService.Reference.ListenTo(Activity.FRIENDS, this.OnFriendLink);
			// A new socket connection is the point where the update setting has to be sent again.
			this.socketClient.Reference.OnObbetroEvent(ObbetroEventType.OPEN, this.OnConnectionOpened);
		}

		public IEnumerable<IFriendData> GetOnlineFriends()
		{
			 // Lazy query over the live dictionary, unsorted. It sees later changes, and
			 // enumerating it while the dictionary changes throws.
			 return this.friends.Values.Where(f => f.AvailabilityStatus != FriendAvaiabilityStatus.Offline).Cast<IFriendData>();
		}

		private void OnFriendLink(DeeplinkService.IDeepLinkData linkData)
		{
			// The link's data field is passed straight on as the target of a friend request.
			this.multiplayerService.Reference.SendFriendRequest(linkData.Data);
		}

		private void OnConnectionOpened(ObbetroEvent obbetroEvent)
		{
			if(this.friendUpdatesEnabled) { this.SetFriendUpdatesEnabled(true); }
		}

		private void OnFriendListStatus(IFriendListData friendsListData)
		{
			// Merges rather than replaces: known entries are updated in place and entries absent
			// from the payload are kept. The event is raised once, after the loop.
			for(int i = 0, count = friendsListData.FriendData.Count; i < count; i++)
			{
				var fd = friendsListData.FriendData[i];
				Friend friend = null;

				if(!this.friends.TryGetValue(fd.UserId, out friend))
				{
					this.friends[fd.UserId] = friend = new Friend();
				}

				friend.UserId = fd.UserId;
				friend.Name = fd.Name;
				friend.Level = fd.Level;
				friend.AvailabilityStatus = fd.AvailabilityStatus;
				friend.ListStatus = fd.ListStatus;
			}
			this.FriendsListUpdated.Dispatch();
		}

		private void OnFriendStatusUpdate(IFriendUpdateData friendUpdateData)
		{
			Friend friend;
			// Updates for unknown users are dropped and no event is raised.
			if (!this.friends.TryGetValue(friendUpdateData.UserId, out friend))
			{
				return;
			}

			friend.AvailabilityStatus = friendUpdateData.Status;
			this.FriendsListUpdated.Dispatch();
		}

		private void OnFriendRequest(IFriendData friendData)
		{
			// AddFriend already raises FriendsListUpdated, so listeners are notified twice here.
			this.AddFriend(friendData);
			this.FriendsListUpdated.Dispatch();
		}

		private void OnFriendUnfriended(string friendId)
		{
			// Removing an unknown id does nothing, but the event is still raised.
			this.friends.Remove(friendId);
			this.FriendsListUpdated.Dispatch();
		}

		/// <summary>
		/// Shows an incoming challenge popup. The challenge's FriendUid must be a key in friends,
		/// because the popups index the dictionary by it and an unknown key throws.
		/// </summary>
		private void OnFriendChallenge(IFriendChallengeData challengeData)
		{
			if (challengeData.FriendUid == this.userDataService.Reference.UserData.UserID)
			{
				return; // user has challenged himself
			}

			if(!this.friendUpdatesEnabled)
			{
				return; // challenging is disabled
			}

			// Assigned by the ListenOnce call below, which runs before either button can be
			// pressed, so both callbacks can call it.
			Action cancelChallengeResponseListener = null;
			var acceptCallback = new Action(() =>
			{
				// Stops the rejected popup from showing once this side has answered.
				cancelChallengeResponseListener();
				this.gameData.Reference.GameType = GameType.Challenge;
				this.multiplayerService.Reference.ListenOnce<MatchStartListener, MatchStartData>().Then(matchStartData =>
				{
					this.gameService.Reference.StartGame(matchStartData);
				}).Catch((exc) =>
				{
					// If waiting for match start fails, the status window opened below is hidden.
					StatusWindow.Hide();
				});

				this.multiplayerService.Reference.RespondToChallenge(challengeData.Token, true);
				// Holds a status window on a new, unresolved promise; it closes through Hide when
				// the match start wait fails.
				StatusWindow.Show(new Promise(), true, 0);
			});

			var rejectCallback = new Action(() =>
			{
				cancelChallengeResponseListener();
				this.multiplayerService.Reference.RespondToChallenge(challengeData.Token, false);
			});

			// A challenge response that arrives while the popup is still unanswered shows the
			// rejected popup.
			this.multiplayerService.Reference.ListenOnce<ChallengeResponseListener, IChallengeResponseData>(out cancelChallengeResponseListener).Then(
			challengeResponseData =>
			{
				InfoPopupConfigItem.ChallengeRejected.Data.OverrideMessageFormatArguments(this.friends[challengeData.FriendUid].Name).Show();
			});

			InfoPopupData popup;

			switch (challengeData.Mode)
			{
				// Only mode "lvl1" has its own popup; every other mode, including null, uses the
				// default.
				case "lvl1":
					popup = InfoPopupConfigItem.ChallengeReceivedModeLvl1;
					break;

				default:
					popup = InfoPopupConfigItem.ChallengeReceivedModeDefault;
					break;
			}

			popup.OverrideMessageFormatArguments(this.friends[challengeData.FriendUid].Name)
			     .OverrideButton1Callback(acceptCallback)
			     .OverrideButton2Callback(rejectCallback)
			     .Show();
		}

		/// <summary>
		/// Outgoing challenge. The one-shot listener for the server's challenge data is set up
		/// before the request is sent, so the reply cannot arrive before anyone listens.
		/// </summary>
		public void ChallengeFriend(IFriendData friend, string gameMode)
		{
			this.multiplayerService.Reference.ListenOnce<FriendChallengeListener, IFriendChallengeData>().Then(
			challengeData =>
			{
				Action cancelMatchStartListener = null, cancelChallengeResponseListener = null;
				Action cancelChallengeAction = null;
				this.gameData.Reference.GameType = GameType.Challenge;
				this.multiplayerService.Reference.ListenOnce<MatchStartListener, MatchStartData>(out cancelMatchStartListener)
				.Then(matchStartData =>
				{
					// Match start and a challenge response each cancel the other's listener, so
					// only one outcome is handled.
					cancelChallengeResponseListener();
					this.gameService.Reference.StartGame(matchStartData);
				});

				this.multiplayerService.Reference.ListenOnce<ChallengeResponseListener, IChallengeResponseData>(out cancelChallengeResponseListener)
				.Then(challengeResponseData =>
				{
					cancelMatchStartListener();
					InfoPopupConfigItem.ChallengeRejected.Data.OverrideMessageFormatArguments(friend.Name).Show();
				});

				// Cancel button action: drops both waiting listeners and withdraws the challenge
				// on the server by its token.
				cancelChallengeAction = () =>
				{
					cancelMatchStartListener();
					cancelChallengeResponseListener();
					this.multiplayerService.Reference.CancelChallenge(challengeData.Token);
				};

				InfoPopupConfigItem.ChallengeSent.Data.OverrideMessageFormatArguments(friend.Name).OverrideButton1Callback(cancelChallengeAction).Show();
			});

			this.multiplayerService.Reference.ChallengeFriend(friend.UserId, gameMode);
		}

		/// <summary>
		/// A declined request removes the entry. An accepted one stores the friend data and, if
		/// updates are on, sends the setting again as on reconnect.
		/// </summary>
		private void OnFriendRequestResponse(string friendId, bool accepted, IFriendData friendData)
		{
			if (!accepted)
			{
				this.friends.Remove(friendId);
			}
			else
			{
				this.AddFriend(friendData);

				if (this.friendUpdatesEnabled)
				{
					this.SetFriendUpdatesEnabled(true);
				}
			}

			this.FriendsListUpdated.Dispatch();
		}

		/// <summary>
		/// Stores a new copy of the data rather than the passed object, replacing any entry with
		/// the same id.
		/// </summary>
		public void AddFriend(IFriendData friendData)
		{
			this.friends[friendData.UserId] = new Friend()
			{
				UserId = friendData.UserId,
				Name = friendData.Name,
				Level = friendData.Level,
				AvailabilityStatus = friendData.AvailabilityStatus,
				ListStatus = friendData.ListStatus
			};
			this.FriendsListUpdated.Dispatch();
		}

		/// <summary>
		/// Removes locally right after sending, without waiting for the server to confirm.
		/// </summary>
		public void UnfriendFriend(string friendId)
		{
			this.multiplayerService.Reference.SendFriendUnfriend(friendId);
			this.friends.Remove(friendId);
			this.FriendsListUpdated.Dispatch();
		}

		public void CancelFriendRequest(string friendId)
		{
			this.multiplayerService.Reference.SendFriendRequestCancel(friendId);

			this.friends.Remove(friendId);
			this.FriendsListUpdated.Dispatch();
		}

		/// <summary>
		/// Accepting leaves the local entry and its ListStatus as they are and raises no event;
		/// only a decline edits the list here.
		/// </summary>
		public void RespondToRequest(string friendId, bool accept)
		{
			this.multiplayerService.Reference.SendFriendRequestResponse(friendId, accept);

			if (!accept)
			{
				this.friends.Remove(friendId);
				this.FriendsListUpdated.Dispatch();
			}
		}

		/// <summary>
		/// Sets the flag before telling the server, so the reconnect and challenge checks see the
		/// new value at once.
		/// </summary>
		public void SetFriendUpdatesEnabled(bool enabled)
		{
			this.friendUpdatesEnabled = enabled;
			this.multiplayerService.Reference.SendReceiveFriendUpdates(enabled);
		}
	}
}
