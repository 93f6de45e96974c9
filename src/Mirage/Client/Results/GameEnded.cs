/*
 * Announces that the game ended. The winning player is looked up from the id received when the
 * result is created from its serialized form.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("GameEndedResult")]
    public class GameEnded : GameResult
    {
        private Player winningPlayer;

        public Player WinningPlayer
        {
            get { return winningPlayer; }
        }

        public GameEnded(string winningPlayerId)
        {
            winningPlayer = ClientModel<Player>.FromId(winningPlayerId);
        }
    }
}
