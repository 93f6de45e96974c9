/*
 * Shows a gem reward as a pile of gem objects plus a counted amount, then slides the pile sideways
 * out of view when hidden.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Rewards;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class GemRewardGUI : CountableRewardGUI<GemRewardGUI.GemAnimationParams>
	{
		/* Container of the Gems Rewards */
		[SerializeField] private RewardStackGUI gemStack;

		/// <summary>
		/// Captured at init and restored on each show, since HideEnumerator moves the stack away.
		/// </summary>
		private Vector3 stackPosition;

		private ResourceReward resourceReward;

		public override void OnWindowInitialized(Window window)
		{
			base.OnWindowInitialized(window);

			stackPosition = gemStack.transform.localPosition;
		}

		public override void Setup(Reward currentReward)
		{
			resourceReward = (ResourceReward) currentReward;
			gemStack.DisableAllStackObjects();
		}

		public override IEnumerator ShowEnumerator()
		{
			gemStack.transform.localPosition = stackPosition;

			// Up to 5 gems are one object each; beyond that the count is compressed, e.g. 100 gems
			// give (int)(95^0.44) + 5 = 7 + 5 = 12 objects.
			var gemStackAmount = resourceReward.Amount <= 5 ? resourceReward.Amount : (int) Mathf.Pow(resourceReward.Amount - 5, 0.44f) + 5;

			gemStack.AddStackObjects(gemStackAmount);

			PlayDropSound();

			// The wait uses the full amount, not the compressed object count.
			var duration = gemStack.CalculateAnimationDuration(resourceReward.Amount);

			yield return new WaitForSeconds(duration);

			ShowAmount(resourceReward.Amount);

			yield return WaitForUserInput();
		}

		public override IEnumerator HideEnumerator()
		{
			HideAmount();

			var duration = AnimationParams.Duration;

			// The objects and their container move over the same duration, so both finish
			// together.
			gemStack.MoveObjects(AnimationParams.XOffset1, duration);

			gemStack.transform.DOLocalMoveX(AnimationParams.XOffset2, duration).SetEase(Ease.InQuad);

			PlayDisappearSound();

			yield return new WaitForSeconds(duration);
		}

		[System.Serializable]
		public struct GemAnimationParams : AnimationParams
		{
			public float Duration;
			public float XOffset1;
			public float XOffset2;
		}
	}
}
