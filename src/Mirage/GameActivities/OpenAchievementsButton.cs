/*
 * Button that opens the achievements UI through the registered game activities provider.
 */
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine.UI;

namespace Pelsara.Mirage.GameActivities
{
	public sealed class OpenAchievementsButton: GameActivitiesButtonBase
	{
		private ServiceReference<IGameActivitiesProvider> gameActivitiesProvider;

		protected override void OnClick()
		{
			gameActivitiesProvider.Reference.ShowAchievements();
		}
	}
}
