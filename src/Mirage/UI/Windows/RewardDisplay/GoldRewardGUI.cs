/*
 * Shows a gold reward as a coin stack and counted amount, and can offer a rewarded video that adds
 * more coins. After the amount appears, the upgrade button is shown only if the reward allows an
 * ad upgrade and the placement has a video available. Clicking it opens a confirmation popup whose
 * first button runs OnWatchAd. That chain plays the video, waits for the multiplayer service's
 * reward update, merges the extra coins into the reward and animates them, or else shows a failure
 * popup and re-offers the button. Listeners added in ShowEnumerator are removed in HideEnumerator.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Popups;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class GoldRewardGUI : CountableRewardGUI<GoldRewardGUI.GoldAnimationParams>
	{
		/* Container of the Gold Rewards */
		[SerializeField] protected RewardStackGUI coinStack;

		[SerializeField] protected TextButtonSubPrefab upgradeButton;

		[SerializeField] protected RewardedVideoAdPlacement adPlacement;

		private ServiceReference<IAnalyticsService> analyticsService = new ServiceReference<IAnalyticsService>();
		private ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();

		private Pelsara.Mirage.Rewards.ResourceReward reward;
		protected Vector3 stackPosition;

		public override void OnWindowInitialized(Window window)
		{
			base.OnWindowInitialized(window);

			stackPosition = coinStack.transform.localPosition;
		}

		protected void OnWatchAdClicked()
		{
			// Ignores clicks once this GUI is inactive.
			if (!gameObject.activeInHierarchy) return;
			InfoPopupConfigItem.UpgradeCoins.Data
				.OverrideButton1Callback(() => OnWatchAd())
				.Show();
		}

		protected Promises.IPromise OnWatchAd()
		{
			// Hidden first so the ad cannot be started twice while the chain is pending; the catch
			// branch may show it again.
			upgradeButton.gameObject.SetActive(false);
			
			var nextPromise = new Func<Promises.IPromise>(() => videoManager.Reference.ShowRewardedVideo(adPlacement))
				.Invoke()
				.Then(() =>
				{
					var multiplayerService = Service<MultiplayerService>.Instance;
					// The one-shot listener is set up before SendAdWatched so the reply cannot
					// arrive unheard.
					var promise = multiplayerService
						.ListenOnce<ReceiveAdRewardListener, UserDataUpdate>()
						.Catch((Exception exception) =>
						{
							Promises.Promise.Rejected(exception);
						})
						.Then(userDataUpdate =>
						{
							// Takes the first ResourceReward in the update as the ad bonus.
							var userReward = userDataUpdate.Rewards.OfType<ResourceReward>().FirstOrDefault();
							analyticsService.Reference.EconomyTransaction("AD Reward", "", "Coin Boost", userDataUpdate);
							return Promises.Promise<ResourceReward>.Resolved(userReward);
						});

					multiplayerService.SendAdWatched("coin-bonus-reward");

					return promise;
				})
				.Then(newReward =>
				{
					// The stored reward becomes the sum of both amounts for the same resource;
					// only the new coins are added to the stack, and ShowAmount then counts up,
					// e.g. from 50 to 100 after a 50-coin bonus.
					reward = new ResourceReward(reward.Resource.Id, reward.Amount + newReward.Amount, false);

					coinStack.AddStackObjects(newReward.Amount);

					PlayDropSound();

					Routine.WaitForSeconds(coinStack.CalculateAnimationDuration(newReward.Amount), () => ShowAmount(reward.Amount));
					return Promises.Promise.Resolved();
				})
				.Catch(exc =>
				{
					InfoPopupConfigItem.AdFailure.Data.Show();
					UnityEngine.Debug.LogError(exc.Message);
					var shouldShowWatchAdForExtraFunds = reward.HasAdUpgrade && videoManager.Reference.IsAvailable(adPlacement);
					upgradeButton.gameObject.SetActive(shouldShowWatchAdForExtraFunds);
				});

			analyticsService.Reference.AdStart(nextPromise, "Reward Video", "End of Battle", "Coin Boost");

			StatusWindow.Show(nextPromise, true);
			return nextPromise;
		}

		public override void Setup(Reward currentReward)
		{
			reward = (Pelsara.Mirage.Rewards.ResourceReward) currentReward;
			coinStack.DisableAllStackObjects();
		}

		public override IEnumerator ShowEnumerator()
		{
			upgradeButton.gameObject.SetActive(false);

			coinStack.transform.localPosition = stackPosition;

			// One stack object per coin, unlike the compressed gem pile.
			coinStack.AddStackObjects(reward.Amount);

			PlayDropSound();

			var duration = coinStack.CalculateAnimationDuration(reward.Amount);

			yield return new WaitForSeconds(duration);

			ShowAmount(reward.Amount);

			var shouldShowWatchAdForExtraFunds = reward.HasAdUpgrade && videoManager.Reference.IsAvailable(adPlacement);

			upgradeButton.gameObject.SetActive(shouldShowWatchAdForExtraFunds);
			// Added on each show; HideEnumerator removes all listeners, so they do not pile up
			// across rewards.
			upgradeButton.Instance.Button.onClick.AddListener(OnWatchAdClicked);

			yield return WaitForUserInput();
		}

		public override IEnumerator HideEnumerator()
		{
			upgradeButton.gameObject.SetActive(false);
			upgradeButton.Instance.Button.onClick.RemoveAllListeners();
			
			HideAmount();

			var duration = AnimationParams.Duration;
			coinStack.MoveObjects(AnimationParams.XOffset1, duration);
			coinStack.transform.DOLocalMoveX(AnimationParams.XOffset2, duration).SetEase(Ease.InQuad);

			PlayDisappearSound();
			yield return new WaitForSeconds(duration);
		}

		[System.Serializable]
		public struct GoldAnimationParams : AnimationParams
		{
			public float Duration;
			public float XOffset1;
			public float XOffset2;
		}
	}
}
