/*
 * Parses the STARTUP_DATA message into one ServerStartupData, which bundles the server
 * configuration with the player's own state. Card templates are built first, and the player's
 * collection is then resolved against them by template Id. Shop entries become StoreProduct or
 * ShopProduct according to their transaction type, with any matching discount attached. The rank
 * and bracket tables are stored as the lookups that RankingService later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Network;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Turns the startup data into the configuration and the player's state that the services
    /// are initialised with. A card in the collection or a deck needs its template in the config.
    /// </summary>
    public class StartupDataListener : ServerMessageListener<MessageReceiveStartupData, ServerStartupData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            // Refusals of RequestStartupData reach this listener, because that request names
            // STARTUP_DATA as its reply.
            get { return SocketReceiveMessageType.STARTUP_DATA; }
        }

        protected override bool ParseMessage(MessageReceiveStartupData message, out ServerStartupData startupData)
        {
            ConfigData config = message.config;
            UserStartupData user = message.user;
            startupData = new ServerStartupData();
            startupData.ConfigHash = message.hash;
            startupData.ServerVersion = message.version;
            startupData.ActiveMatchID = message.activeMatchId;
            // The window is [start, end] in milliseconds since 1970; none is sent when no
            // maintenance is planned.
            if (message.maintenance != null && message.maintenance.Length == 2)
            {
                // ulong.Parse throws on text that is not a whole number, so a malformed window
                // fails the whole parse. Both ends are converted to local time.
                startupData.MaintenanceWindow = new MaintenanceWindow(ulong.Parse(message.maintenance[0]).FromUnixTimestamp().ToLocalTime(),
                    ulong.Parse(message.maintenance[1]).FromUnixTimestamp().ToLocalTime());
            }

            // The templates are listed in this order: units, then heroes, spells and buildings.
            startupData.CardTemplates = config.cards.units.Concat(config.cards.heroes).Concat(config.cards.spells).Concat(config.cards.buildings)
                .Select(MessageDataUtility.ParseCardTemplateData).ToList();
            // Maps each rank to its minimum trophy count. ToDictionary throws if the same rank
            // appears twice.
            startupData.RanksConfig = config.ranks.ToDictionary(r => r.rank, r => r.minTrophy);
            startupData.RankRewards = config.ranks.ToDictionary(r => r.rank, r => new RewardCollection(r.rewards));
            startupData.LeagueRewards = config.brackets;
            startupData.Levels = config.levels;
            startupData.GeneralConfig = config.general;
            startupData.Localization = config.localization;
            startupData.CampaignConfig = config.campaign;
            startupData.QuestConfig = config.quests;
            startupData.EventConfig = config.events;
            startupData.TimerConfig = message.timers;
            startupData.ShopConfig = new Dictionary<string, IProduct>();
            foreach (KeyValuePair<string, ProductConfigData> product in config.shop)
            {
                DiscountsConfigData discount = null;
                // When the config has no discounts table, the ?. skips the lookup and discount
                // stays null; a product without an entry also gets null.
                config.discounts?.TryGetValue(product.Key, out discount);
                startupData.ShopConfig[product.Key] = product.Value.type == TransactionType.StoreTransaction
                    ? new StoreProduct(product.Key, product.Value, discount)
                    : new ShopProduct(product.Key, product.Value, discount);
            }

            startupData.UserProfileData = new UserProfileData(user.profile.name, user.profile.uid, user.profile.level, user.trophies, user.bonusStars,
                user.rank, user.highestRank, user.offers);
            // ToDictionary throws on a duplicate template Id. An owned card whose cardId has no
            // template makes the lookup below throw KeyNotFoundException.
            Dictionary<string, CardTemplate> templates = startupData.CardTemplates.ToDictionary(t => t.Id);
            startupData.UserCollection = user.cards.Select(c =>
            {
                // The card is made at its owned level, and then its experience is overwritten with
                // the stored value.
                CollectionCard card = templates[c.cardId].GetCollectionCard(c.level);
                card.CurrentExperience = c.exp;
                return card;
            }).ToList();
            startupData.UserDecks = user.decks.Select(d =>
            {
                // The kingdom arrives as a number and is cast to the enum.
                var deck = new DeckTemplate { DeckId = d.deckId, Name = d.name, Kingdom = (Kingdom)d.kingdom };
                // Cards are added one at a time through AddCard, in the order they were sent.
                d.cards.ForEach(deck.AddCard);
                return deck;
            }).ToList();
            // Entries for which Resource.Create returns null are left out of the list.
            startupData.UserResources = user.resources.Select(r => Resource.Create(r.Key, r.Value)).Where(r => r != null).ToList();
            startupData.UserCampaign = user.campaign;
            // Quest progress is parsed together with the quest reset timer from the same message.
            startupData.UserQuestProgress = MessageDataUtility.ParseQuestUserData(user.quests, message.timers.questReset);
            return true;
        }
    }
}
