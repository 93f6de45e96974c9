/*
 * Keeps the player's card collection in memory, keyed by card template id, together with a count
 * of owned cards per kingdom. Initialize rebuilds both from server startup data. After that, the
 * multiplayer callbacks registered in OnRegister feed reward, gift, match-end and fusion updates
 * into the collection. Reward updates go through UpdateCard, which creates a new card from the
 * card config manager when the id is unknown, so that manager must already hold the template.
 * Fusion updates only change level and experience on a card that is already stored.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Shop;

namespace Pelsara.Mirage.Client
{
    public class RemoteCardCollectionManager : ICardCollectionManager, IOnRegister
    {
        private Dictionary<string, CollectionCard> collection = new Dictionary<string, CollectionCard>();
        private Dictionary<Kingdom, int> cardsInKingdomCount = new Dictionary<Kingdom, int>();
        private ServiceReference<ICardConfigManager> cardConfigManager;
        private ServiceReference<MultiplayerService> multiplayerService;

        /// <summary>
        /// Many listener types share the OnRewardsGained overloads, and the compiler chooses the
        /// overload from each listener's payload type.
        /// </summary>
        void IOnRegister.OnRegister()
        {
            var service = this.multiplayerService.Reference;
            service.GetListener<MatchRewardListener>().AddCallback(this.OnMatchReward);
            service.GetListener<ReceiveShopItemListener>().AddCallback(this.OnRewardsGained);
            service.GetListener<ReceiveCardItemListener>().AddCallback(this.OnRewardsGained);
            service.GetListener<ReceiveStoreItemListener>().AddCallback(this.OnRewardsGained);
            service.GetListener<QuestRewardListener>().AddCallback(this.OnRewardsGained);
            service.GetListener<ReceiveAdRewardListener>().AddCallback(this.OnRewardsGained);
            service.GetListener<ReceiveKongLoginRewardListener>().AddCallback(this.OnRewardsGained);
            service.GetListener<ReceivePlayerGameInfoListener>().AddCallback(this.OnPlayerGameInfoReceived);
            service.GetListener<CardUnlockedListener>().AddCallback(this.OnRewardsGained);
            service.GetListener<CardFusedListener>().AddCallback(this.OnCardFused);
            service.GetListener<ReceiveRewardListener>().AddCallback(this.OnRewardsGained);
            service.GetListener<ReceiveCardsListener>().AddCallback(this.OnRewardsGained);
        }

        public void Initialize(ServerStartupData startupData)
        {
            // Both maps are cleared so that a second Initialize replaces the collection instead of
            // merging into it, and the kingdom counts are rebuilt together with the cards.
            this.collection.Clear();
            this.cardsInKingdomCount.Clear();
            for (int i = 0; i < startupData.UserCollection.Count; i++) {
                this.collection[startupData.UserCollection[i].CardTemplate.Id] = startupData.UserCollection[i];
                Kingdom kingdom = startupData.UserCollection[i].Kingdom;
                this.IncrementKingdom(kingdom);
            }
        }

        private void OnPlayerGameInfoReceived(PlayerGameInfoData data)
        {
            foreach (var gift in data.Gifts) { this.OnRewardsGained(gift.Rewards); }
        }
        private void OnMatchReward(MatchEndData matchEndData)
        {
            OnRewardsGained(matchEndData.UserDataUpdate);
        }

        private void OnRewardsGained(ReceiveStoreItemData receiveStoreItemData)
        {
            OnRewardsGained(receiveStoreItemData.userDataUpdate);
        }

        private void OnRewardsGained(UserDataUpdate userDataUpdate)
        {
            // Each changed card's Current value is passed to UpdateCard, where it becomes that
            // card's experience.
            userDataUpdate.ForEachCardChange((templateId, cardDataUpdate) =>
            {
                UpdateCard(templateId, cardDataUpdate.Current);
            });
        }

        private void OnCardFused(CardDataUpdate cardDataUpdate, UserDataUpdate userDataUpdate)
        {
            // The stored instance is changed in place, so any reference already returned by
            // GetCard sees the new level and experience.
            var collectionCard = GetCard(cardDataUpdate.CardId);
            collectionCard.Level = cardDataUpdate.NewLevel;
            collectionCard.CurrentExperience = cardDataUpdate.NewCurrentExperience;
        }

        public bool Contains(string cardId)
        {
            return this.collection.ContainsKey(cardId);
        }

        public int GetLevel(string cardId)
        {
            CollectionCard card;
            // A card the player does not own reports level 1, the same level CreateCard gives to
            // newly gained cards.
            if (!this.collection.TryGetValue(cardId, out card)) { return 1; }
            return card.Level;
        }

        public CollectionCard GetCard(string cardId)
        {
            CollectionCard card;
            if (!this.collection.TryGetValue(cardId, out card)) { return null; }
            return card;
        }

        public CollectionCard[] GetAllCards()
        {
            // Returns a snapshot array whose order follows the dictionary's enumeration; adding
            // cards later does not change it.
            return this.collection.Values.ToArray();
        }

        public void UpdateCard(string templateId, int amount)
        {
            CollectionCard card;
            // An unknown id first becomes a level-1 card with zero experience and is counted in
            // its kingdom. For example, UpdateCard("x", 30) on an unowned x stores x at level 1
            // with 30 experience and adds one to its kingdom count.
            if (!this.collection.TryGetValue(templateId, out card)) { card = this.CreateCard(templateId); }
            // The amount replaces the current experience; it is not added to it.
            card.CurrentExperience = amount;
        }

        private CollectionCard CreateCard(string templateId)
        {
            CardTemplate template = cardConfigManager.Reference.GetCardTemplate(templateId);
            // GetCardTemplate above is called with its default level of 1, which also sets Level
            // on the shared template instance.
            CollectionCard collectionCard = template.GetCollectionCard(1);
            collectionCard.CurrentExperience = 0;
            this.collection[templateId] = collectionCard;
            this.IncrementKingdom(template.Kingdom);
            return collectionCard;
        }

        private void IncrementKingdom(Kingdom kingdom)
        {
            // A kingdom seen for the first time starts at 0 before the increment.
            if (!this.cardsInKingdomCount.ContainsKey(kingdom)) { this.cardsInKingdomCount.Add(kingdom, 0); }
            this.cardsInKingdomCount[kingdom]++;
        }

        public int CardsInKingdom(Kingdom kingdom)
        {
            // Reading a kingdom that has never been counted adds a zero entry, so this query can
            // grow the map and then returns 0.
            if (!this.cardsInKingdomCount.ContainsKey(kingdom)) { this.cardsInKingdomCount.Add(kingdom, 0); }
            return this.cardsInKingdomCount[kingdom];
        }
    }
}
