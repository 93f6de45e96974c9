using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using UnityEngine;

namespace Pelsara.Mirage.Rewards
{
    /// <summary>
    /// Copies of one card. Its template is looked up at level 1 when first read, so the card
    /// config must know the card by then.
    /// </summary>
    public class CardReward : Reward
    {
        private static ServiceReference<ICardConfigManager> cardConfigManager;
        private static ServiceReference<ICardCollectionManager> cardCollectionManager;

        private string templateId;
        private CardTemplate cardTemplate;
        private bool newCard;

        public override RewardType RewardType { get { return RewardType.Card; } }

        public string TemplateId { get { return templateId; } }

        /// <summary>
        /// The collection held no copy of the card when the reward was made.
        /// </summary>
        public bool NewCard { get { return newCard; } }

        public CardTemplate CardTemplate
        {
            get
            {
                if (cardTemplate == null)
                {
                    cardTemplate = cardConfigManager.Reference.GetCardTemplate(templateId, 1);
                }
                return cardTemplate;
            }
        }

        public CardReward(string cardId, int amount, bool hasAdUpgrade) : base(amount, hasAdUpgrade)
        {
            templateId = cardId;
            newCard = cardCollectionManager.Reference != null && !cardCollectionManager.Reference.Contains(cardId);
        }

        public override GameObject GetVisuals()
        {
            return null;
        }
    }
}
