/*
 * Base for rewards shown as a number: it fades the amount text in, counts it up when the amount
 * grows, and fades it out again, while subclasses drive the visuals and call ShowAmount and
 * HideAmount. The shown amount is kept in value, where 0 means hidden, and that decides between
 * the fade-in and the counting animation. Landscape or portrait animation parameters are chosen
 * once at window init.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Rewards;
using Promises;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public abstract class CountableRewardGUI<T> : BaseRewardGUI where T : AnimationParams
	{
		[Header("Amount")]
		[SerializeField] protected TextMeshProUGUI amountText;
		[SerializeField] protected TextMeshProUGUI typeText;
		[SerializeField] protected TextMeshProUGUI[] additionalTexts;

		[SerializeField] private Animation animationComponent;
		[SerializeField] private AudioGroup dropSound;
		[SerializeField] private AudioGroup disappearSound;

		[SerializeField] private float showDuration = 0.5f;
		[SerializeField] private float waitDuration = 0.25f;
		[SerializeField] private float popDuration = 0.25f;

		/* Resource Gui animation parameters. They are used to set the animation state before start and moving the rewards out of the screen. */
		[SerializeField] protected T portraitAnimationParams;
		[SerializeField] protected T landscapeAnimationParams;
		private T animationParams;

		protected T AnimationParams => animationParams;

		/// <summary>
		/// Amount on screen; it is 0 after HideText, so ShowAmount(0) from hidden does nothing.
		/// </summary>
		private int value;

		protected void ShowAmount(int targetAmount)
		{
			if (value == targetAmount)
			{
				return;
			}

			if (value == 0)
			{
				Routine.Start(ShowText(targetAmount));
			}
			else
			{
				Routine.Start(UpdateText(targetAmount));
			}
		}

		protected void HideAmount()
		{
			HideText();
		}

		public override void OnWindowInitialized(Window window)
		{
			base.OnWindowInitialized(window);

			// Orientation is read only here, so a later rotation keeps the parameters chosen at
			// init.
			if (windowManager.Reference.GetOrientationID() == OrientationID.Landscape)
			{
				animationParams = landscapeAnimationParams;
			}
			else
			{
				animationParams = portraitAnimationParams;
			}

			if (amountText == null)
			{
				return;
			}

			HideText();
		}

		private IEnumerator ShowText(int targetAmount)
		{
			value = targetAmount;

			amountText.text = value.ToString();

			amountText.DOAlpha(1, showDuration);
			// The text grows to 1.2 while fading in, then settles back to 1 over popDuration.
			amountText.transform.DOScale(1.2f, showDuration).SetEase(Ease.OutSine);

			foreach (var additionalText in additionalTexts)
			{
				additionalText.DOAlpha(1, showDuration);
			}

			yield return new WaitForSeconds(showDuration);

			amountText.transform.DOScale(1, popDuration).SetEase(Ease.InCubic);
		}

		private IEnumerator UpdateText(int targetAmount)
		{
			amountText.transform.DOScale(1.2f, popDuration).SetEase(Ease.OutCubic);

			// Counts from the old value to the target over popDuration plus waitDuration; with
			// both at 0.25, going from 100 to 150 shows round(lerp(100, 150, 0.5)) = 125 at 0.25
			// s.
			for (var time = 0.0f; time < popDuration + waitDuration; time += Time.deltaTime)
			{
				var currentAmount = Mathf.RoundToInt(Mathf.Lerp(value, targetAmount, time / (popDuration + waitDuration)));

				amountText.text = currentAmount.ToString();

				yield return null;
			}

			// value is written only after the count, so the final text lands exactly on the
			// target.
			value = targetAmount;

			amountText.text = value.ToString();


			amountText.transform.DOScale(1, popDuration).SetEase(Ease.InCubic);
		}

		private void HideText()
		{
			amountText.DOAlpha(0, showDuration);
			amountText.transform.DOScale(0.5f, showDuration).SetEase(Ease.InSine);

			foreach (var additionalText in additionalTexts)
			{
				additionalText.DOAlpha(0, showDuration);
			}

			// Reset so the next ShowAmount fades in again instead of counting.
			value = 0;
		}

		protected void PlayDropSound()
		{
			dropSound.PlayRandom();
		}

		protected void PlayDisappearSound()
		{
			disappearSound.PlayRandom();
		}
	}
}
