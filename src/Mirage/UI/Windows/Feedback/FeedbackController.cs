using System;
using UnityEngine;
using Pelsara.Framework.External;

namespace Pelsara.Mirage.UI.Windows.Feedback
{
	/// <summary>
	/// Decides whether to ask for a review, based on distinct active days stored in PlayerPrefs.
	/// </summary>
	public class FeedbackController
	{
		private const string PLAYERPREF_DATA_KEY = "FEEDBACK_DATA_JSON";
		private FeedbackData data;

		public bool ShouldAskFeedback(int numberOfActiveDaysNeeded, int checkPeriodDays)
		{
			// Data is reloaded from PlayerPrefs on every check, so each call sees the saved state.
			LoadData();

			// Just return false, no point checking once the player has been asked.
			if (data.feedbackHasBeenAsked) {
				return false;
			}

			// Return the cached value. That way, the UI becomes deterministic,
			// and not suddenly pop up due to opening game more times.
			if (data.askForFeedback) {
				return data.askForFeedback;
			}

			bool date_exists = false;
			// At most one entry per calendar day is recorded, so the count measures active days,
			// not launches.
			for (int i = 0; i < data.startupDates.Count; ++i) {
				if (data.startupDates[i].Date == DateTime.Now.Date)
					date_exists = true;
			}
			if (!date_exists)
				data.startupDates.Add(DateTime.Now);

			// Cleanup of dates older than our check period.
			// Done in reverse to remove any unnecessary dates.
			for (int i = data.startupDates.Count - 1; i >= 0; --i) {
				// TimeSpan.Days truncates; with a period of 7, a date 7 days and 23 hours old is
				// still kept.
				if ((DateTime.Now - data.startupDates[i]).Days > checkPeriodDays) {
					data.startupDates.RemoveAt(i);
				}
			}

			data.askForFeedback =
				// The player needs to be playing since we started asking for feedback with this version.
				(DateTime.Now - data.firstStartupDate).Days >= checkPeriodDays &&
				// The player has started the game enough times during the checkPeriod.
				data.startupDates.Count >= numberOfActiveDaysNeeded;

			SaveData();

			return data.askForFeedback;
		}

		private void LoadData()
		{
			data = FeedbackData.FromJson(PlayerPrefs.GetString(PLAYERPREF_DATA_KEY, ""));
		}

		private void SaveData()
		{
			PlayerPrefs.SetString(PLAYERPREF_DATA_KEY, data.ToJson());
		}

		public void AskedForReview()
		{
			// Relies on data already loaded by an earlier ShouldAskFeedback call.
			data.feedbackHasBeenAsked = true;
			SaveData();
		}
	}
}
