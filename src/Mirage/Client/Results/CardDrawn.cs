/*
 * Represents a drawn card and keeps its raw id, template, owner id and level, so the card can be
 * found or created later. The constructor resolves the card at once, and the Card getter tries
 * again through SetCard if the field is still null.
 */
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("CardDrawnResult")]
    public class CardDrawn : GameResult, ICardResult
    {
        private Card card;

        private string playerId;
        private string templateId;
        private string cardId;
        private int level;


        #region Properites

        public Card Card
        {
            get
            {
                if (card == null)
                {
                    SetCard();
                }

                return card;
            }
        }

        /// <summary>
        /// Goes through the Card getter, not the field, so a card that is still unresolved gets
        /// resolved first.
        /// </summary>
        public Player Owner
        {
            get { return Card.Owner; }
        }

        #endregion

        public CardDrawn(string playerId, string templateId, string cardId, int level)
        {
            this.playerId = playerId;
            this.templateId = templateId;
            this.cardId = cardId;
            this.level = level;

            SetCard();
        }

        /// <summary>
        /// Reuses a card already registered under cardId. Otherwise it creates one from the
        /// template, owner id and level, so a draw the client has no model for still yields a card.
        /// </summary>
        private void SetCard()
        {
            if (!ClientModel<Card>.TryGetFromId(cardId, out card))
            {
                card = Card.CreateInstance(cardId, templateId, playerId, level);
            }
        }
    }
}
