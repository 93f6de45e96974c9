/*
 * All-or-nothing rank achievement that tracks rank changes on the user data after Initialize.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.GameActivities
{
	public class ReachRankAchievement: CountableAchievement
	{
		private static ServiceReference<UserDataService> userDataService;

		public override void Initialize()
		{
			base.Initialize();
			userDataService.Reference.UserData.OnRankChanged += this.OnRankChanged;
			// Evaluated at once for the current rank as well as on later changes.
			this.OnRankChanged(userDataService.Reference.UserData.Rank);
		}

		private void OnRankChanged(int currentRank)
		{
			// A lower number counts as reaching it: with target 5, rank 3 gives 1 and rank 7 gives
			// 0.
			var progress = this.targetValue < currentRank ? 0f : 1f;
			this.SetProgress(progress);
		}
	}
}
