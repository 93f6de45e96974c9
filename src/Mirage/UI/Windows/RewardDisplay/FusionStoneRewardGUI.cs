/*
 * Animates a resource reward as a gem stack. Setup stores the reward and clears the stack.
 * ShowEnumerator adds Amount stack objects, waits the computed animation time, then shows the
 * number. HideEnumerator hides the number and tweens the stack to local x 100 over half a second.
 */
using System.Collections;
using DG.Tweening;
using JetBrains.Annotations;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class FusionStoneRewardGUI : CountableRewardGUI
	{
		private ResourceReward resourceReward;

		[SerializeField]
		private RewardStackGUI gemStack;
		private Vector3 stackPosition;

		public override RewardType RewardType
		{
			get
			{
				return RewardType.Gem;
			}
		}

		public override bool WaitForUserInput
		{
			get
			{
				return true;
			}
		}

		public override void OnWindowInitialized(Window window)
		{
			base.OnWindowInitialized(window);

			// Kept so each show can undo the move that HideEnumerator makes.
			this.stackPosition = this.gemStack.transform.localPosition;
		}

		public override void Setup(Reward currentReward)
		{
			// A reward that isn't a ResourceReward makes this cast throw.
			this.resourceReward = (ResourceReward)currentReward;
			this.gemStack.DisableAllStackObjects();
		}

		public override IEnumerator ShowEnumerator()
		{
			float duration;

			this.gemStack.transform.localPosition = this.stackPosition;

			this.gemStack.AddStackObjects(this.resourceReward.Amount);
			duration = this.gemStack.CalculateAnimationDuration(this.resourceReward.Amount);
			yield return new WaitForSeconds(duration);

			this.ShowAmount(this.resourceReward.Amount);
		}

		public override IEnumerator HideEnumerator(bool isLastElement = false)
		{
			float duration;

			this.HideAmount();

			duration = .5f;
			this.gemStack.transform.DOLocalMoveX(100f, duration).SetEase(Ease.InQuad);
			yield return new WaitForSeconds(duration);
		}
	}
}
