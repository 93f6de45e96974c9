/*
 * Holds the saved state for the feedback prompt: the startup dates, the first startup time and the
 * two ask flags. It round-trips through JsonWrapper, and empty or unparseable input gives a fresh
 * instance stamped with the current time.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.External;

namespace Pelsara.Mirage.UI.Windows.Feedback
{
	public class FeedbackData
	{
		public List<DateTime> startupDates = new List<DateTime>();
		public DateTime firstStartupDate;
		public bool askForFeedback;
		public bool feedbackHasBeenAsked;

		public FeedbackData()
		{
			firstStartupDate = DateTime.Now;
		}

		public static FeedbackData FromJson(string json)
		{
			FeedbackData data = new FeedbackData();
			if (string.IsNullOrEmpty(json) || !JsonWrapper.FromJson(json, ref data)) {
				data = new FeedbackData();
			}
			return data;
		}

		public string ToJson()
		{
			return JsonWrapper.ToJson(this, false);
		}
	}
}
