/*
 * Button that opens the leaderboard UI through the registered game activities provider.
 */
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine.UI;

namespace Pelsara.Mirage.GameActivities
{
	public sealed class OpenLeaderboardButton: GameActivitiesButtonBase
	{
		private ServiceReference<IGameActivitiesProvider> gameActivitiesProvider;

		protected override void OnClick()
		{
			gameActivitiesProvider.Reference.ShowLeaderboard();
		}
	}
}
