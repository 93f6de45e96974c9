/*
 * Represents a card played onto a tile. The card is reused if its id is known, or else created
 * from its template, owner and level. The tile is looked up by its id. Player and Owner both
 * return the card's owner.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("CardPlayedResult")]
    public class CardPlayed : GameResult, ICardResult, IPlayerResult, ITileResult
    {
        private Card card;
        private Tile tile;

        public Card Card
        {
            get { return card; }
        }

        public Player Player
        {
            get { return card.Owner; }
        }

        public Player Owner
        {
            get { return card.Owner; }
        }

        public Tile Tile
        {
            get { return tile; }
        }

        public CardPlayed(string cardId, string tileId, string playerId, string templateId, int level)
        {
            // Unlike CardDrawn, this result has no getter that retries, so the card is set only
            // here.
            if (!ClientModel<Card>.TryGetFromId(cardId, out card))
            {
                card = Card.CreateInstance(cardId, templateId, playerId, level);
            }

            tile = ClientModel<Tile>.FromId(tileId);
        }
    }
}
