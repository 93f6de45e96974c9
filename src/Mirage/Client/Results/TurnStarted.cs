/*
 * Signals that a player's turn began, with the player looked up from the id given at creation.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("TurnStartedResult")]
    public class TurnStarted : GameResult, IPlayerResult
    {
		private Player player;

		public Player Player { get { return player; } }

        public TurnStarted(string playerId)
		{
			player = ClientModel<Player>.FromId(playerId);
		}
	}
}
