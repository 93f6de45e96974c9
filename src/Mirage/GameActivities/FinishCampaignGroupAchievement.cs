/*
 * Reports the fraction of completed stages across the listed campaign groups and recomputes on
 * every stage completion. It subscribes once the campaign service exists.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Campaign;
using UnityEngine;

namespace Pelsara.Mirage.GameActivities
{
	public class FinishCampaignGroupAchievement: CountableAchievement
	{
		[SerializeField]
		private string[] groupIds;

		private ServiceReference<CampaignService> campaignService;

		private int completed;
		private int total;

		public override void Initialize()
		{
			base.Initialize();
			Service<CampaignService>.WaitForInstance(this.OnCampaignServiceServiceReady);
		}

		private void OnCampaignServiceServiceReady(CampaignService instance)
		{
			instance.OnStageCompletedEvent += this.OnStageCompleted;
			this.OnStageCompleted();
		}

		private void OnStageCompleted()
		{
			// Unlike the per-stage version, the total counts only stages of groups that are found.
			this.total     = 0;
			this.completed = 0;

			for(var i = 0; i < this.groupIds.Length; i++)
			{
				var groupId = this.groupIds[i];
				var group = this.campaignService.Reference.GetGroupByID(groupId);

				if(group == null)
				{
					Debug.LogWarning("Can't found stage with id: " + groupId);
					continue;
				}

				// Example: group A has 5 stages and is completed, and group B has 4 stages with 1
				// completed, which gives 6 of 9.
				this.total += group.Stages.Count;
				if(group.Progress == Progress.Completed)
				{
					// A completed group counts all its stages without checking each one.
					this.completed += group.Stages.Count; continue;
				}

				for(var u = 0; u < group.Stages.Count; u++)
				{
					if(group.Stages[u].Progress == Progress.Completed) { this.completed ++; }
				}
			}

			this.SetProgress((float)this.completed / this.total);
		}
	}
}
