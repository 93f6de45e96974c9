/*
 * Reports a deck reset for one player. It is mapped from the serialized type DeckResetResult,
 * looks up the player by id and stores the given deck size unchanged.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("DeckResetResult")]
    public class DeckShuffled : GameResult, IPlayerResult
    {
        private Player player;
        private int newDeckSize;

        public Player Player
        {
            get { return player; }
        }

        public int NewDeckSize
        {
            get { return newDeckSize; }
        }

        public DeckShuffled(string playerId, int deckSize)
        {
            player = ClientModel<Player>.FromId(playerId);
            newDeckSize = deckSize;
        }
    }
}
