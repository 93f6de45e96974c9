/*
 * End-of-match window whose continue button plays the match rewards and then leaves the match.
 * Rewards arriving from the multiplayer listener are wrapped in a ProgressReward. Continuing shows
 * that reward, then resets the game state and opens the main menu or campaign.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class GameplayEndWindow : Window, IOnWindowShow, IOnWindowInitialized, IOnBackButtonPressed
	{
		[SerializeField] private Button continueButton;

		private bool windowOpened;

		private ServiceReference<MultiplayerService> multiplayerService;
		private ServiceReference<GameStateMachine> gameStateMachine;
		private ServiceReference<GameFlowManager> gameFlowManager;

		private ProgressReward progressReward;

		public void OnWindowInitialized(Window window)
		{
			multiplayerService.Reference.GetListener<MatchRewardListener>().AddCallback(OnGetMatchRewards);

			continueButton.onClick.AddListener(OnContinueButtonClick);
		}

		public void OnWindowShow()
		{
			continueButton.interactable = true;
		}

		private void OnDestroy()
		{
			continueButton.onClick.RemoveAllListeners();
		}

		private void OnContinueButtonClick()
		{
			// Needs OnGetMatchRewards to have run first; the button stays disabled until the next
			// show, so the rewards are shown once.
			progressReward.Show().Then(OnRewardsDisplayed);
			continueButton.interactable = false;
		}

		private void OnGetMatchRewards(MatchEndData matchEndData)
		{
			UserDataUpdate update = matchEndData.UserDataUpdate;

			progressReward = new ProgressReward(update);
			progressReward.SetReturnToPreviousScreen(false);
		}

		private void OnRewardsDisplayed()
		{
			// Resets the game state machine before handing over to the menu or campaign.
			gameStateMachine.Reference.DoTransition<ResetGameTransition>();
			gameFlowManager.Reference.OpenMainMenuOrCampaign();
		}

		public void OnBackButtonPressed ()
		{
			// Back acts as continue, but only while the button is still clickable.
			if (continueButton.interactable)
			{
				continueButton.onClick.Invoke();
			}
		}
	}
}
