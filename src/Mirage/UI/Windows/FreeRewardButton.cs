/*
 * Drives a button that grants a reward after a rewarded video and then locks for eight hours,
 * showing a countdown. Clicking plays a video through the rewarded video manager. On success the
 * button registers a one-time reward listener, stores the current server time and a claimed flag
 * in PlayerPrefs, and asks the multiplayer service for the reward; when the reward arrives, a
 * reward display opens. While the window is shown, a routine checks once per second whether the
 * lock is over, swaps between the timer text and the free reward text, and re-enables the button
 * when it is.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Timers;
using TMPro;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	[RequireComponent(typeof(Button))]
	public class FreeRewardButton : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
	{
		private const int FREE_REWARD_EVERY_X_HOURS = 8;

		private const int SECONDS_IN_HOUR = 3600;

		[SerializeField]
		private Button button;

		[SerializeField]
		private TextMeshProUGUI timerText;

		[SerializeField]
		private TextMeshProUGUI freeRewardText;

		private ServiceReference<TimerService> timerService;

		private ServiceReference<MultiplayerService> multiplayerService;

		private bool ready;

		private bool isRewardAvailable;

		private Routine rewardRoutine;

		/// <summary>
		/// Server time in ticks when the reward was last claimed, stored as a string in
		/// PlayerPrefs; with nothing stored it returns the current server time.
		/// </summary>
		private long LastObtainedTime
		{
			get
			{
				string @string = PlayerPrefs.GetString("LAST_OBTAINED_TIME", "");
				if (string.IsNullOrEmpty(@string))
				{
					return timerService.Reference.CurrentServerTime.Ticks;
				}
				return (long)Convert.ToDouble(@string);
			}
			set
			{
				PlayerPrefs.SetString("LAST_OBTAINED_TIME", value.ToString());
			}
		}

		/// <summary>
		/// Persisted flag meaning the reward was claimed and the countdown is running; the check
		/// routine clears it when the remaining time reaches zero.
		/// </summary>
		private bool gotTodayReward
		{
			get
			{
				return PlayerPrefs.GetInt("FAKE_REWARD", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("FAKE_REWARD", value ? 1 : 0);
			}
		}

		public void OnWindowInitialized(Window window)
		{
			button.onClick.AddListener(OnClickButton);
		}

		private void OnDestroy()
		{
			button.onClick.RemoveAllListeners();
		}

		private void OnClickButton()
		{
			IRewardedVideoManager videos = Service<IRewardedVideoManager>.Instance;
			videos.ShowRewardedVideo()
				.Then(() => OnRewardedVideoCallback(true, AdUnavailabilityReason.None))
				.Catch(exception => OnRewardedVideoCallback(false, (AdUnavailabilityReason)Enum.Parse(typeof(AdUnavailabilityReason), videos.LastFeedback)));
		}

		private void OnRewardReceived(UserDataUpdate obj)
		{
			RewardDisplay.ProgressReward progressReward = new RewardDisplay.ProgressReward(obj, false, false, "");
			progressReward.SetReturnToPreviousScreen(true);
			progressReward.Show();
			// The callback removes itself, so each successful video leads to one reward display.
			multiplayerService.Reference.GetListener<ReceiveRewardListener>().RemoveCallback(OnRewardReceived);
		}

		private void OnRewardedVideoCallback(bool valid, AdUnavailabilityReason feedback)
		{
			Debug.Log("FreeRewardButton :: OnRewardedVideoCallback :: " + valid + " -> " + feedback);
			if (valid)
			{
				multiplayerService.Reference.GetListener<ReceiveRewardListener>().AddCallback(OnRewardReceived);
				LastObtainedTime = timerService.Reference.CurrentServerTime.Ticks;
				gotTodayReward = true;
				isRewardAvailable = false;
				multiplayerService.Reference.SendGetReward("test-reward");
			}
		}

		private TimeSpan GetRemainingTime()
		{
			long ticks = timerService.Reference.CurrentServerTime.Ticks - LastObtainedTime;
			TimeSpan timeSpan = new TimeSpan(ticks);
			if (timeSpan.TotalHours >= FREE_REWARD_EVERY_X_HOURS || ready)
			{
				return new TimeSpan(0L);
			}
			// Example: with 5 hours elapsed, 28800 - 18000 leaves 10800 seconds, shown as
			// 03:00:00.
			return TimeSpan.FromSeconds(FREE_REWARD_EVERY_X_HOURS * SECONDS_IN_HOUR - timeSpan.TotalSeconds);
		}

		public void OnWindowShow()
		{
			// The check routine is only started when this object is itself active.
			if (base.gameObject.activeSelf)
			{
				rewardRoutine = Routine.Start(RewardCheckIEnumerator(), this);
			}
		}

		private IEnumerator RewardCheckIEnumerator()
		{
			while (true)
			{
				TimeSpan remainingTime = GetRemainingTime();
				if (gotTodayReward)
				{
					button.interactable = false;
					timerText.gameObject.SetActive(true);
					timerText.text = $"{remainingTime.Hours:00}:{remainingTime.Minutes:00}:{remainingTime.Seconds:00}";
					freeRewardText.gameObject.SetActive(false);
					if (remainingTime.TotalSeconds <= 0.0)
					{
						gotTodayReward = false;
					}
				}
				else
				{
					freeRewardText.gameObject.SetActive(true);
					button.interactable = true;
					timerText.gameObject.SetActive(false);
				}
				yield return new WaitForSeconds(1f);
			}
		}

		public void OnWindowHide()
		{
			if (rewardRoutine != null)
			{
				rewardRoutine.Stop();
			}
		}
	}
}
