/*
 * Base class for reward screens. Subclasses override the empty Setup, SetContext, ShowEnumerator
 * and HideEnumerator hooks, and callers run the show and hide coroutines through the Start
 * methods, which wrap each one in a Routine. WaitForUserInput lets a subclass's show coroutine
 * pause until the continue button is pressed.
 */
using System;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class BaseRewardGUI : MonoBehaviour, IOnWindowInitialized
	{
		// Serialized fields
		[SerializeField]
		protected ContinueInput continueButton;

		protected ServiceReference<IWindowService> windowManager;
		protected ServiceReference<IRewardedVideoManager> videoManager;
		private bool waitingForUserInput;

		public virtual void Setup(Reward currentReward)
		{
			;
		}

		public virtual void SetContext(RewardContext context, ChestOpeningController controller)
		{
			;
		}

		public virtual IEnumerator ShowEnumerator()
		{
			yield return null;
		}

		public Routine StartShowEnumerator()
		{
			return Routine.Start(ShowEnumerator());
		}

		public virtual IEnumerator HideEnumerator()
		{
			yield return null;
		}

		public Routine StartHideEnumerator()
		{
			return Routine.Start(HideEnumerator());
		}

		/// <summary>
		/// The handler is subscribed before the minimum wait, so a press during that wait still
		/// ends the loop after one more frame. maximumSeconds is measured in wall-clock time from
		/// the start, with the minimum wait included. With 1 and 3 and no press, this returns after
		/// a little over 3 seconds; with null, only a press ends it.
		/// </summary>
		protected IEnumerator WaitForUserInput(float minimumSeconds = 0, float? maximumSeconds = null)
		{
			waitingForUserInput = true;
			continueButton.onPointerDown += OnContinueClick;
			DateTime startingTime = DateTime.Now;
			yield return new WaitForSeconds(minimumSeconds);

			do
			{
				if (maximumSeconds.HasValue)
				{
					if ((DateTime.Now - startingTime).TotalSeconds > maximumSeconds)
					{
						break;
					}
				}

				yield return null;
			}
			while (waitingForUserInput);

			continueButton.onPointerDown -= OnContinueClick;
		}

		private void OnContinueClick()
		{
			waitingForUserInput = false;
			continueButton.onPointerDown -= OnContinueClick;
		}

		public virtual void OnWindowInitialized(Window window)
		{
			;
		}
	} // End of class.
} // End of namespace.
