/*
 * Counts how many listed campaign stages are completed and reports that fraction. It recomputes on
 * every stage completion once the campaign service is available.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Campaign;
using UnityEngine;

namespace Pelsara.Mirage.GameActivities
{
	public class FinishCampaignAchievement: CountableAchievement
	{
		[SerializeField]
		private string[] levelIds;

		private ServiceReference<CampaignService> campaignService;

		private int completed;
		private int total;

		public override void Initialize()
		{
			base.Initialize();
			// The campaign service may not exist yet, so subscription waits for its instance.
			Service<CampaignService>.WaitForInstance(this.OnCampaignServiceServiceReady);
		}

		private void OnCampaignServiceServiceReady(CampaignService instance)
		{
			this.campaignService.Reference.OnStageCompletedEvent += this.OnStageCompleted;
			// Runs once right away so progress made before subscribing is counted.
			this.OnStageCompleted();
		}

		private void OnStageCompleted()
		{
			// The total is every listed id, including ones not found. Example: 4 ids with 3
			// completed gives 0.75.
			this.total     = this.levelIds.Length;
			this.completed = 0;

			for(var i = 0; i < this.levelIds.Length; i++)
			{
				var levelId = this.levelIds[i];
				var level = this.campaignService.Reference.GetStageByID(levelId);
				if(level == null)
				{
					// A missing stage stays in the total but never counts as completed.
					Debug.LogWarning("Can't found stage with id: " + levelId);
					continue;
				}

				if(level.Progress == Progress.Completed) { this.completed ++; }
			}

			// Passes the fraction straight to SetProgress, so currentValue is not updated.
			this.SetProgress((float)this.completed / this.total);
		}
	}
}
