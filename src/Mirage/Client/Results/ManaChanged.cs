/*
 * Reports a player's mana after a change. The player is looked up from the id, and the value is
 * kept exactly as sent.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("ManaChangedResult")]
    public class ManaChanged : GameResult, IPlayerResult
    {
        private Player player;
        private int newValue;

        public Player Player
        {
            get { return player; }
        }

        public int NewValue
        {
            get { return newValue; }
        }

        public ManaChanged(string playerId, int newValue)
        {
            player = ClientModel<Player>.FromId(playerId);
            this.newValue = newValue;
        }
    }
}
