/*
 * Counts ranked wins toward the target by hooking the start of the win transition. Each ranked win
 * adds one and reports the new fraction.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.StateMachine.Game;

namespace Pelsara.Mirage.GameActivities
{
	public class WinXRankedGamesAchievement: CountableAchievement
	{
		private static ServiceReference<GameStateMachine> gameStateMachine;
		private static ServiceReference<GameDataService> gameDataService;

		public override void Initialize()
		{
			base.Initialize();
			// The handler is added in Initialize and removed in OnDestroy.
			gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent += this.OnWinGame;
		}

		private void OnDestroy()
		{
			gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent -= this.OnWinGame;
		}

		private void OnWinGame()
		{
			// Wins in any other game type, including challenges, are not counted.
			if(gameDataService.Reference.GameType != GameType.Ranked) { return; }

			this.IncreaseValue(1);
		}
	}
}
