/*
 * Serializable backing record for one platform achievement that implements IAchievement over
 * private fields. It keeps a count for CountableAchievement and sends its progress through the
 * shared game activities provider.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.GameActivities
{
	using UnityEngine;
	using UnityEngine.SocialPlatforms;

	[Serializable]
	public class AchievementData : IAchievement
	{
		/// <summary>
		/// Static, so one provider lookup serves every achievement instance.
		/// </summary>
		private static ServiceReference<IGameActivitiesProvider> gameActivitiesProvider;

		[SerializeField]
		private int internalCount;

		[SerializeField]
		private string internalID;

		[SerializeField]
		private double internalPercentCompleted;

		[SerializeField]
		private bool internalComplete;

		[SerializeField]
		private bool internalHidden;

		[SerializeField]
		private DateTime internalLastReportedDate;

		/// <summary>
		/// A new record starts at zero progress and not completed; Count and the report date keep
		/// their defaults.
		/// </summary>
		public AchievementData(string achievementID)
		{
			this.id                = achievementID;

			this.percentCompleted = 0;
			this.completed         = false;
		}

		public void ReportProgress(Action<bool> callback)
		{
			// Progress goes out as a 0 to 1 fraction cast to float. The provider scales it, so 0.7
			// is reported as 70.
			gameActivitiesProvider.Reference.ReportAchievementProgress(this.id, (float)this.percentCompleted).Then(
				successfull =>
				{
					// Only a successful report moves lastReportedDate, which uses local time. The
					// callback gets the result either way.
					if(successfull) { lastReportedDate = DateTime.Now; }
					callback.Dispatch(successfull);
				}
			);
		}

		public int Count
		{
			get { return internalCount; }
			set { internalCount = value; }
		}

		public string id
		{
			get { return internalID; }
			set { internalID = value; }
		}

		public double percentCompleted
		{
			get { return internalPercentCompleted; }
			set { internalPercentCompleted = value; }
		}

		/// <summary>
		/// Setters for completed and hidden are private, so only this class can change them.
		/// </summary>
		public bool completed
		{
			get { return internalComplete; }

			private set { internalComplete = value; }
		}

		public bool hidden
		{
			get { return internalHidden; }

			private set { internalHidden = value; }
		}

		public DateTime lastReportedDate
		{
			get { return internalLastReportedDate; }
			set { internalLastReportedDate = value; }
		}
	}
}
