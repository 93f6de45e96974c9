/*
 * Decides what the player sees when a game scene starts and drives the main-menu reward flow. With
 * a pending match from server startup data and the tutorial campaign finished, it offers resume or
 * forfeit and acts on whichever server reply arrives first. Otherwise it opens the main menu, or
 * the first campaign stage before the tutorial is done. Opening the main menu requests player game
 * info, shows queued gifts and store rewards one at a time, then re-enables gameplay buttons and
 * keeps friend updates on only while the main menu or friends window is shown.
 */
namespace Pelsara.Mirage.GameFlow
{
	using Campaign;

	using Client;


	using Framework.Core.ServiceLocator;
	using Framework.Enums;
	using Framework.Localization;
	using Framework.Routines;
	using Framework.UserInterface;

	using Friends;

	using IAP;
	

	using Multiplayer;
	

	using SceneManagement;

	using Shop;

	using StateMachine.Game;

	using UI.Widgets.Popups;
	using UI.Windows;
	using UI.Windows.MainMenu;
	using UI.Windows.RewardDisplay;
	using UI.Windows.Tutorial;

	using UnityEngine;

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	public class GameFlowManager : MonoBehaviour, IOnGameSceneStart
	{
		private ServiceReference<IGameService>        gameService;
		private ServiceReference<IWindowService>      windowService;
		private ServiceReference<CampaignService>     campaignService;
		private ServiceReference<MultiplayerService>  multiplayerService;
		private ServiceReference<GameStateMachine>    gameStateMachine;
		private ServiceReference<ILocalizationService> localization;
		private ServiceReference<FriendsService>       friends;
		private ServiceReference<IWindowService>      windowManager;
		private ServiceReference<IStoreService>       storeService;

		private string activeMatchId;

		private bool firstStagePlayedThisSession;

		private IWindow currentWindow;

		private void Awake()
		{
			// Survives scene loads and registers itself as a service so other code can reach it.
			GameObject.DontDestroyOnLoad(this.gameObject);
			Debug.Log(Application.version + " (" + Application.buildGUID + ")");

			Service<GameFlowManager>.Register(this, true);
		}

		public void OnGameSceneStart()
		{
			// Resuming needs both a stored match ID and a finished tutorial campaign.
			if (  string.IsNullOrEmpty(this.activeMatchId) 
				  || this.campaignService.Reference.TutorialCampaignFinished() == false)
			{
				this.OpenMainMenuOrCampaign();
			}
			else
			{
				this.ResumeActiveGame();
			}
		}

		public void Initialize(ServerStartupData serverStartupData)
		{
			// Must run before OnGameSceneStart for a match to be resumable.
			this.activeMatchId = serverStartupData.ActiveMatchID;
		}

		private void ResumeActiveGame()
		{
			// Declared null first so each lambda can name both delegates; whichever reply comes
			// first removes both callbacks, so the other reply no longer acts.
			Action<MatchEndData>      matchRewardListener = null;
			Action<MatchStartData>    matchResumeListener = null;

			matchRewardListener = (matchEndData) =>
			{
				this.multiplayerService.Reference.GetListener<MatchRewardListener>().RemoveCallback(matchRewardListener);
				this.multiplayerService.Reference.GetListener<MatchResumeListener>().RemoveCallback(matchResumeListener);

				ClientModel.ClearAll();

				// The win and loss flags are always opposites here.
				ProgressReward progressReward = new ProgressReward(matchEndData.UserDataUpdate, matchEndData.DidWin, !matchEndData.DidWin, "");
				progressReward.SetReturnToPreviousScreen(false);
				progressReward.Show().Then(() =>
					{
						// Resets only if gameplay is still the current state before returning to
						// the menus.
						if (this.gameStateMachine.Reference.GetState<GameplayState>().IsCurrentState)
						{
							this.gameStateMachine.Reference.DoTransition<ResetGameTransition>();
						}
						this.OpenMainMenuOrCampaign();
					});
			};

			matchResumeListener = (matchStartData) =>
			{
				this.multiplayerService.Reference.GetListener<MatchRewardListener>().RemoveCallback(matchRewardListener);
				this.multiplayerService.Reference.GetListener<MatchResumeListener>().RemoveCallback(matchResumeListener);

				this.gameService.Reference.StartGame(matchStartData);
			};

			this.multiplayerService.Reference.GetListener<MatchRewardListener>().AddCallback(matchRewardListener);
			this.multiplayerService.Reference.GetListener<MatchResumeListener>().AddCallback(matchResumeListener);

			// Button 1 sends resume and button 2 forfeit; the server's answer arrives through the
			// listeners registered above.
			InfoPopupConfigItem.ContinueGame.Data
				.OverrideButton1Callback(() =>
				{
					this.multiplayerService.Reference.SendResume(this.activeMatchId);
				})
				.OverrideButton2Callback(() =>
				{
					this.multiplayerService.Reference.SendForfeit(this.activeMatchId);
				})
				.Show();
		}

		public void OpenMainMenuOrCampaign()
		{
			if (this.campaignService.Reference.TutorialCampaignFinished())
			{
				this.OpenMainMenu();
			}
			else
			{
				this.OpenCampaign();
			}
		}

		private void OpenMainMenu()
		{
			// Gameplay buttons stay off and friend toggling stays unhooked until
			// ShowRewardsInSequence completes.
			this.windowService.Reference.GetWindow<MainMenuWindow>().SetGameplayButtonsEnabled(false);

			this.windowService.Reference.OnShowWindowEvent -= this.UpdateFriendAvailability;

			this.DoPlayerGameInfoRequest();

			MainMenuWindow mainMenuWindow = this.windowService.Reference.GetWindow<MainMenuWindow>();
			// An already shown menu is refreshed with Display; otherwise it is opened.
			if (mainMenuWindow.State == WindowState.Shown)
			{
				mainMenuWindow.Display();
			}
			else
			{
				mainMenuWindow.Open();
			}
		}

		private void DoPlayerGameInfoRequest()
		{
			// The one-shot listener is registered before the request is sent, so the reply cannot
			// slip past.
			this.multiplayerService.Reference
				.ListenOnce<ReceivePlayerGameInfoListener, PlayerGameInfoData>()
				.Then((data) =>
			{
				Routine.Start(this.ShowRewardsInSequence(data));
			});

			this.multiplayerService.Reference.SendPlayerGameInfoRequest();
		}

		private IEnumerator ShowRewardsInSequence(PlayerGameInfoData data)
		{
			MainMenuWindow mainMenuWindow = this.windowService.Reference.GetWindow<MainMenuWindow>();

			mainMenuWindow.SetGameplayButtonsEnabled(false);

			yield return mainMenuWindow.WaitForFocus();

			//Wait for possible tutorial to complete
			TutorialWindow tutorialWindow = this.windowManager.Reference.GetWindow<TutorialWindow>();
			// The do-while waits at least two frames even with no tutorial, then keeps waiting
			// while a WindowTutorial is selected.
			do
			{
				yield return null;
				yield return null;
			} while (tutorialWindow.SelectedTutorial is WindowTutorial && tutorialWindow.SelectedTutorial != null);

			List<GiftedRewardData> gifts = data.Gifts.ToList();
			for (int i = 0; i < gifts.Count; i++)
			{
				bool rewardsShowing = true;

				ProgressReward progressReward = new ProgressReward(
					gifts[i].Rewards,
					false,
					false,
					gifts[i].Context
				);
				progressReward.SetReturnToPreviousScreen(false);

				InfoPopupData infoData = null;

				// Looks up a popup named after the context, e.g. context "daily" gives
				// "RewardQueueDaily".
				InfoPopupConfigItem popupEnum = Enum<InfoPopupConfigItem>.GetEnumItemByName("RewardQueue" + gifts[i].Context.FirstToUpper());

				if (popupEnum == null)
				{
					string message = gifts[i].Context;
					// A key counts as missing when the lookup returns the fallback passed in; the
					// context then gives way to the default message key.
					if (this.localization.Reference.GetString(message, "not-existing") == "not-existing")
					{
						message = "default_reward_queue_message";
					}

					infoData = InfoPopupConfigItem.RewardQueueDefault.Data
						.OverrideMessage(message);
				}
				else
				{
					infoData = popupEnum.Data;
				}

				// The reward display opens only after button 1, and the loop below polls each
				// frame until it closes, so gifts appear one at a time.
				infoData.OverrideButton1Callback(() =>
				{
					progressReward.Show().Then(() =>
					{
						rewardsShowing = false;
					});
				})
				.Show();

				while (rewardsShowing)
				{
					yield return null;
				}

				// Reopens the main menu after each reward.
				this.windowService.Reference.Open(mainMenuWindow);
			}

			ShopWindow shopWindow = this.windowService.Reference.GetWindow<ShopWindow>();
			// Drains store purchases queued in the shop window, showing each reward in turn.
			while (shopWindow.PendingStoreitemData.Count > 0)
			{
				ReceiveStoreItemData receiveStoreItemData = shopWindow.PendingStoreitemData.Dequeue();

				bool rewardsShowing = true;

				ProgressReward progressReward = new ProgressReward(receiveStoreItemData.userDataUpdate.Rewards);
				progressReward.SetReturnToPreviousScreen(false);
				progressReward.Show().Then(() =>
				{
					rewardsShowing = false;
				});

				while (rewardsShowing)
				{
					yield return null;
				}

				this.windowService.Reference.Open(mainMenuWindow);
			}

			// Removing before adding keeps a single subscription however often this runs.
			this.windowService.Reference.OnShowWindowEvent -= this.UpdateFriendAvailability;
			this.windowService.Reference.OnShowWindowEvent += this.UpdateFriendAvailability;

			this.UpdateFriendAvailability(mainMenuWindow);

			mainMenuWindow.SetGameplayButtonsEnabled(true);
		}

		//Enables/Disables friend related updates, listeners and so on
		private void UpdateFriendAvailability(IWindow window)
		{
			// Friend updates belong only to the main menu and friends window.
			bool shouldBeActive = new List<WindowID>{ WindowID.MainMenuWindow, WindowID.FriendsWindow }.Contains(window.ID);

			// Turns updates off only once the tracked window has been hidden, so showing an
			// unrelated window over it does not stop them.
			if (shouldBeActive == false && this.friends.Reference.AreFriendUpdatesEnabled && this.currentWindow.State == WindowState.Hidden)
			{
				this.friends.Reference.SetFriendUpdatesEnabled(false);
				this.currentWindow = null;
			}
			else if (shouldBeActive)
			{
				this.currentWindow = window;

				if (shouldBeActive && !this.friends.Reference.AreFriendUpdatesEnabled)
				{
					this.friends.Reference.SetFriendUpdatesEnabled(true);
				}
			}
		}

		private void OpenCampaign()
		{
			CampaignGroup firstGroup = this.campaignService.Reference.Groups[0];
			CampaignStage firstStage = firstGroup.Stages[0];

			// Release builds auto-play the first stage once per session until it is completed;
			// debug builds and later visits show campaign group 0.
			if (Debug.isDebugBuild == false &&
				this.firstStagePlayedThisSession == false &&
				firstStage.Progress != Progress.Completed)
			{
				// PlayStage is delayed by one frame.
				Routine.WaitForNumberOfFrames(1, () =>
				{
					this.campaignService.Reference.PlayStage(firstGroup, firstStage);
					this.firstStagePlayedThisSession = true;
				});
			}
			else
			{
				CampaignGroupWindow.Show(0);
			}
		}
	}
}
