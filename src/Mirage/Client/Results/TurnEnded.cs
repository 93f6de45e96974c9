/*
 * Signals that a player's turn ended, with the player looked up from the id given at creation.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("TurnEndedResult")]
    public class TurnEnded : GameResult, IPlayerResult
    {
		private Player player;

		public Player Player { get { return player; } }

		public TurnEnded(string playerId)
		{
			player = ClientModel<Player>.FromId(playerId);
		}
	}
}
