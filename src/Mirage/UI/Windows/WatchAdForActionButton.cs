/*
 * A button that plays a rewarded video ad for one placement and hides itself when no ad is
 * available. With selfManagedActivation, availability is checked each time the window shows, and
 * with dynamicRefresh it is rechecked every second until the window hides. Without it,
 * availability is rechecked whenever any rewarded video starts. Clicking raises OnClickedEvent and
 * shows the video. A successful view runs the registered callback, and every outcome rechecks
 * availability. The manager subscription made at window initialization is removed in OnDestroy.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Ads;
using Pelsara.Mirage.Ads.RewardVideo;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	[RequireComponent(typeof(Button))]
	public class WatchAdForActionButton : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
	{
		public event Action OnClickedEvent;

		[SerializeField]
		private RewardedVideoAdPlacement adPlacement;

		[SerializeField]
		private bool selfManagedActivation = true;

		[SerializeField, HideIf("selfManagedActivation", false)]
		private bool dynamicRefresh;

		[SerializeField]
		private Button button;

		/// <summary>
		/// Holds the one-second polling routine started in OnWindowShow, so that OnWindowHide can
		/// stop it.
		/// </summary>
		private Pelsara.Framework.Routines.Routine refreshRoutine;

		private event Action onAdWatchedCallback;

		private ServiceLocator.ServiceReference<IRewardedVideoManager> videoManager;

		#region IOnWindowHide implementation
		public void OnWindowHide()
		{
			if(refreshRoutine != null && refreshRoutine.Running)
			{
				refreshRoutine.Stop();
			}
		}
		#endregion

		private void Awake()
		{
			if(button == null)
				button = GetComponent<Button>();

			button.onClick.AddListener(OnClickButton);
		}

		#region IOnWindowInitialized implementation
		public void OnWindowInitialized(Window window)
		{
			videoManager.Reference.OnRewardedVideoStarted += OnRewardedVideoStarted;
		}

		public void OnWindowShow()
		{
			if(selfManagedActivation)
			{
				UpdateAvailability();

				if(dynamicRefresh)
				{
					refreshRoutine = Pelsara.Framework.Routines.Routine.Start(UpdateRewardedVideoAvailabilityEnumerator());
				}
			}
		}
		#endregion

		private void OnRewardedVideoStarted()
		{
			if(!selfManagedActivation)
			{
				UpdateAvailability();
			}
		}

		public void SetOnAdWatchedCallback(Action targetOnWatchAdCallback)
		{
			// Replaces any previously set callback rather than adding to it.
			this.onAdWatchedCallback = targetOnWatchAdCallback;
		}

		private void OnClickButton()
		{
			OnClickedEvent.Dispatch();
			videoManager.Reference.ShowRewardedVideo(adPlacement)
				.Then(() => OnRewardVideoCallback(true, AdUnavailabilityReason.None))
				.Catch(exception => OnRewardVideoCallback(false, (AdUnavailabilityReason)Enum.Parse(typeof(AdUnavailabilityReason), videoManager.Reference.LastFeedback)));
		}

		private void OnRewardVideoCallback(bool isSuccessfull, AdUnavailabilityReason feedback)
		{
			if(isSuccessfull)
			{
				onAdWatchedCallback.Dispatch();
			}

			UpdateAvailability();
		}

		private System.Collections.IEnumerator UpdateRewardedVideoAvailabilityEnumerator()
		{
			while(true)
			{
				UpdateAvailability();
				yield return new UnityEngine.WaitForSeconds(1f);
			}
		}

		private void UpdateAvailability()
		{
			// Toggles the whole GameObject, so the button is hidden rather than disabled when no
			// ad is ready.
			gameObject.SetActive(videoManager.Reference.IsAvailable(adPlacement));
		}

		public void ToggleActivation(bool tryTurnOn)
		{
			// Turning on still depends on ad availability; turning off always hides.
			if(tryTurnOn)
			{
				UpdateAvailability();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			if(button != null)
			{
				button.onClick.RemoveAllListeners();
			}

			// Removes the subscription made in OnWindowInitialized.
			videoManager.Reference.OnRewardedVideoStarted -= OnRewardedVideoStarted;
		}
	}
}
