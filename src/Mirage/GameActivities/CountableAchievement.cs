/*
 * Achievement measured as a count toward a serialized target, stored as a fraction in
 * AchievementData. Initialize restores the count, and SetValue or IncreaseValue turn it into a
 * fraction that SetProgress reports and saves.
 */
using UnityEngine;

namespace Pelsara.Mirage.GameActivities
{
	public class CountableAchievement: Achievement 
	{
		[SerializeField]
		protected int targetValue;

		protected int currentValue;

		public override void Initialize()
		{
			base.Initialize();

			// Older data with progress but no count: the count is derived by truncation, so target
			// 10 at 0.35 gives 3.
			if(this.Data.Count == 0 && this.Data.percentCompleted > 0)
			{
			  var count = (int)(targetValue * Data.percentCompleted);
				if(count > this.Data.Count)
				{
					this.Data.Count = count; 
				}
			}

			if(this.Data.Count > this.currentValue)
			{
				this.currentValue = this.Data.Count;
			}

			this.currentValue = this.Data.Count;
		}

		public void SetValue(int value)
		{
			this.currentValue = value;
			// Float division: 7 of a target of 10 gives 0.7.
			this.SetProgress((float)this.currentValue / this.targetValue);
		}

		public void SetProgress(float progress)
		{
			// Subclasses that call this directly leave currentValue unchanged, so Save stores the
			// older count.
			this.Data.percentCompleted = progress;
			this.Data.ReportProgress(null);
			this.Save();
		}

		protected override void Save()
		{
			// Copies the runtime count into the data before the base save.
			this.Data.Count = currentValue;
			base.Save();
		}

		public void IncreaseValue(int value)
		{
			this.SetValue(currentValue + value);
		}
	}
}
