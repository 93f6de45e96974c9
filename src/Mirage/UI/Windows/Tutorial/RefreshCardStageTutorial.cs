/*
 * Runs the stage tutorial that teaches card recycling, driven by results from the game's result
 * queue. Only turns started by the local player are counted. On the first such turn it starts
 * listening for a recycled card and shows the refresh balloon two seconds later. On the second
 * turn it stops counting turns and shows a reminder balloon. When the selected stage is still
 * Available, it also listens for the match reward. A win then triggers creation of the starter
 * deck, and the reward listener is removed when the tutorial ends.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
	public class RefreshCardStageTutorial : StageTutorial
	{
		[SerializeField]
		private string refreshCardTitle;

		[SerializeField]
		private string refreshCardDescription;

		[SerializeField]
		private string reminderTitle;

		[SerializeField]
		private string reminderDescription;

		private ServiceLocator.ServiceReference<IGameService> gameService;

		private ServiceLocator.ServiceReference<CampaignService> campaignService;

		private ServiceLocator.ServiceReference<MultiplayerService> multiplayerService;

		private ServiceLocator.ServiceReference<IDeckManager> deckManager;

		/// <summary>
		/// Tracks whether the reward callback was added, so that OnTutorialEnded removes only a
		/// callback that was actually registered.
		/// </summary>
		private bool listeningToRewards;

		/// <summary>
		/// Counts local-player turn starts only, because IsPlayerMe filters the TurnStarted
		/// listener. The value 1 triggers the recycle lesson and 2 triggers the reminder.
		/// </summary>
		private int turnCount;

		private GameResultQueue resultQueue
		{
			get
			{
				return this.gameService.Reference.GameResultQueue;
			}
		}

		protected override void OnTutorialStarted()
		{
			this.resultQueue.AddResultListener<TurnStarted>(new InstantResultHandler<TurnStarted>(this.OnTurnStarted), new ResultValidator<TurnStarted>(this.IsPlayerMe));
			// Suppresses this done-button behaviour while the lesson runs. OnCardRecycled turns it
			// back on once the player has recycled a card.
			DoneButtonController.instance.ShowButtonWhenRecycleLeft = false;
			if (this.campaignService.Reference.SelectedStage.Progress == Progress.Available)
			{
				this.multiplayerService.Reference.GetListener<MatchRewardListener>().AddCallback(new System.Action<MatchEndData>(this.OnRewardsGained));
				this.listeningToRewards = true;
			}
		}

		protected override void OnTutorialEnded()
		{
			if (this.listeningToRewards)
			{
				// A new delegate over the same instance and method compares equal to the one added
				// in OnTutorialStarted, so this removes that registration.
				this.multiplayerService.Reference.GetListener<MatchRewardListener>().RemoveCallback(new System.Action<MatchEndData>(this.OnRewardsGained));
				this.listeningToRewards = false;
			}
		}

		private bool IsPlayerMe(IPlayerResult gameResult)
		{
			return gameResult.Player.GetPlayerType() == Configs.Players.PlayerType.LocalPlayer;
		}

		private void OnTurnStarted(TurnStarted gameResult)
		{
			this.turnCount++;
			if (this.turnCount == 1)
			{
				this.resultQueue.AddResultListener<CardRecycled>(new InstantResultHandler<CardRecycled>(this.OnCardRecycled));
				Routine.WaitForSeconds(2f, delegate
				{
					this.tutorialWidgets.ShowBalloon(this.refreshCardTitle, this.refreshCardDescription, 338f, null, false);
				});
			}
			if (this.turnCount == 2)
			{
				// Uses the same handler and validator as the registration, so later turns no
				// longer reach this method and turnCount stops at 2.
				this.resultQueue.RemoveResultListener<TurnStarted>(new InstantResultHandler<TurnStarted>(this.OnTurnStarted), new ResultValidator<TurnStarted>(this.IsPlayerMe));
				Routine.WaitForSeconds(2f, delegate
				{
					this.tutorialWidgets.ShowBalloon(this.reminderTitle, this.reminderDescription, 0f, new System.Action(this.OnContinueTapped), false);
				});
			}
		}

		private void OnContinueTapped()
		{
			this.tutorialWidgets.HideBalloon();
		}

		private void OnCardRecycled(CardRecycled gameResult)
		{
			// Recycling a card completes the step and restores the done-button behaviour. The
			// recycle listener is removed so the step ends only once.
			base.EndTutorialStep("Explains Card Recycling", 1, true);
			this.resultQueue.RemoveResultListener<CardRecycled>(new InstantResultHandler<CardRecycled>(this.OnCardRecycled), null);
			this.tutorialWidgets.HideBalloon();
			DoneButtonController.instance.ShowButtonWhenRecycleLeft = true;
		}

		private void OnRewardsGained(MatchEndData data)
		{
			// Losses are ignored, so the starter deck is created only after a win.
			if (!data.DidWin)
			{
				return;
			}
			deckManager.Reference.CreateStarterDeck(null, null);
		}
	}
}
