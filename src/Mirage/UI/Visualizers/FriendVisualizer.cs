/*
 * Renders one friends-list entry and wires its buttons to the friends service. OnDisplay derives
 * challenge, active, pending and request flags from the item's list and availability status.
 * Together with the remove toggle set by SetRemoveFunctionality, these flags choose which
 * backgrounds and buttons appear and what accept and cancel do. The challenge listener is added in
 * OnInitialize and removed in OnReset, so each use holds exactly one. Challenging opens a mode
 * popup and watches the friends list until a mode is picked or the popup closes.
 */
using System;
using System.Text;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Widgets;
using Pelsara.Mirage.UI.Widgets.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class FriendVisualizer : DataVisualizer<IFriendData>
    {
        private readonly ServiceReference<ILocalizationService> localization = Services.Get<ILocalizationService>();
        private readonly ServiceReference<MultiplayerService> multiplayerService = Services.Get<MultiplayerService>();
        private readonly ServiceReference<IGameService> gameService = Services.Get<IGameService>();
        private readonly ServiceReference<FriendsService> friendsService = Services.Get<FriendsService>();

        [SerializeField] private TMPro.TMP_Text nameLabel;
        [SerializeField] private TMPro.TMP_Text levelLabel;
        [SerializeField] private TMPro.TMP_Text statusLabel;
        [SerializeField] private Image activeBackground;
        [SerializeField] private Image inactiveBackground;
        [SerializeField] private Image removeBackground;
        [SerializeField] private Button challengeButton;
        [SerializeField] private GameObject inactiveChallengeButton;
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private GameObject pendingStatus;

        private bool removeToggle;

        protected override void OnInitialize(IFriendData item)
        {
            challengeButton.onClick.AddListener(OnChallengeClick);
        }

        protected override void OnReset()
        {
            removeToggle = false;
            challengeButton.onClick.RemoveListener(OnChallengeClick);
        }

        protected override void OnDisplay()
        {
            nameLabel.text = Item.Name;
            levelLabel.text = string.Format(localization.Reference.GetString("mainmenu_leveltemplate"), Item.Level);
            // The key embeds the availability enum's name, for example friend_status_Available.
            statusLabel.text = localization.Reference.GetString($"friend_status_{Item.AvailabilityStatus}");

            // Example: an accepted, available friend with the toggle off gets the active
            // background and the challenge button, with no accept, cancel or pending sign. An
            // accepted offline friend instead gets the inactive background and the inactive
            // challenge button.
            bool canBeChallenged = Item.AvailabilityStatus == FriendAvaiabilityStatus.Available && Item.ListStatus == FriendListStatus.Accepted;
            bool active = Item.ListStatus == FriendListStatus.Accepted && Item.AvailabilityStatus != FriendAvaiabilityStatus.Offline;
            bool isPending = Item.ListStatus == FriendListStatus.Pending;
            bool hasRequest = Item.ListStatus == FriendListStatus.Request;

            activeBackground.gameObject.SetActive(active);
            inactiveBackground.gameObject.SetActive(!active);
            removeBackground.gameObject.SetActive(removeToggle);
            acceptButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            challengeButton.gameObject.SetActive(canBeChallenged && !removeToggle);
            inactiveChallengeButton.SetActive(!canBeChallenged && !isPending && !hasRequest && !removeToggle);
            pendingStatus.SetActive(isPending && !removeToggle);
            // Unknown availability hides the status text. The remove toggle hides status and
            // challenge controls so that only removal actions remain.
            statusLabel.gameObject.SetActive(Item.AvailabilityStatus != FriendAvaiabilityStatus.Unknown && !removeToggle);

            // These stay null for any hidden button; for an accepted friend without the toggle,
            // both stay null.
            Action buttonAcceptCallback = null;
            Action buttonCancelCallback = null;
            //if request
            if (hasRequest)
            {
                //if request and highlighted
                if (removeToggle)
                {
                    // With the toggle on, an incoming request can only be rejected.
                    acceptButton.gameObject.SetActive(false);
                    cancelButton.gameObject.SetActive(true);
                    buttonCancelCallback = OnRequestReject;
                }
                else
                {
                    acceptButton.gameObject.SetActive(true);
                    cancelButton.gameObject.SetActive(true);
                    buttonAcceptCallback = OnRequestAccept;
                    buttonCancelCallback = OnRequestReject;
                }
            }
            else if (isPending)
            {
                // An outgoing request shows only cancel, which withdraws it.
                acceptButton.gameObject.SetActive(false);
                cancelButton.gameObject.SetActive(true);
                buttonCancelCallback = OnRequestCancel;
            }
            else if (removeToggle)
            {
                // Removal goes through OnRemoveClick, which asks for confirmation first.
                acceptButton.gameObject.SetActive(false);
                cancelButton.gameObject.SetActive(true);
                buttonCancelCallback = OnRemoveClick;
            }

            // Clearing first matters because Display runs again on every SetRemoveFunctionality
            // call. The lambdas read the locals, so the branch above decides what a click does.
            acceptButton.onClick.RemoveAllListeners();
            acceptButton.onClick.AddListener(() => buttonAcceptCallback.Dispatch());

            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() => buttonCancelCallback.Dispatch());
        }

        public void SetRemoveFunctionality(bool active)
        {
            // Redisplays at once so the buttons switch between normal and removal modes.
            removeToggle = active;
            Display();
        }

        private void OnChallengeClick()
        {
            // Declared as null first so that the lambda can unsubscribe itself.
            Action friendAvailabilityChanged = null;
            friendAvailabilityChanged = () =>
            {
                // Runs on every friends-list update and ignores it while the friend stays
                // available. Once the friend is no longer available, it stops watching and tells
                // the player the challenge was cancelled.
                if (Item.AvailabilityStatus == FriendAvaiabilityStatus.Available)
                {
                    return;
                }

                friendsService.Reference.FriendsListUpdated -= friendAvailabilityChanged;
                Widgets.Popups.InfoPopupConfigItem.ChallengeCancelled.Data.Show();
            };

            friendsService.Reference.FriendsListUpdated += friendAvailabilityChanged;

            // Choosing a mode and closing the popup both stop the availability watch, so the watch
            // lasts only as long as the popup.
            Action<string> challengeFriend = (string mode) =>
            {
                friendsService.Reference.FriendsListUpdated -= friendAvailabilityChanged;
                ChallengeFriend(mode);
            };
            Action cancelCallback = () =>
            {
                friendsService.Reference.FriendsListUpdated -= friendAvailabilityChanged;
            };

            // Button 1 challenges in the "default" mode and button 2 in "lvl1"; the friend's name
            // fills the message.
            Widgets.Popups.InfoPopupConfigItem.ChallengeModeSelection.Data
                .OverrideMessageFormatArguments(Item.Name)
                .OverrideButton1Callback(() => challengeFriend("default"))
                .OverrideButton2Callback(() => challengeFriend("lvl1"))
                .AppendCloseButtonCallback(cancelCallback)
                .Show();
        }

        private void ChallengeFriend(string gameMode)
        {
            friendsService.Reference.ChallengeFriend(Item, gameMode);
        }

        private void OnRemoveClick()
        {
            // Unfriending happens only if the player confirms with button 1.
            Widgets.Popups.InfoPopupConfigItem.RemoveFriendConfirmation.Data
                .OverrideMessageFormatArguments(Item.Name)
                .OverrideButton1Callback(() => friendsService.Reference.UnfriendFriend(Item.UserId))
                .Show();
        }

        private void OnRequestCancel()
        {
            friendsService.Reference.CancelFriendRequest(Item.UserId);
        }

        private void OnRequestAccept()
        {
            friendsService.Reference.RespondToRequest(Item.UserId, true);
        }

        private void OnRequestReject()
        {
            friendsService.Reference.RespondToRequest(Item.UserId, false);
        }
    }
}
