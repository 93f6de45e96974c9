/*
 * Collects what a match or other event changed for the user (trophies, level, resources, cards,
 * quests), and the constructor turns it into an ordered list of Reward objects for display.
 * Rewards are built in this order: a ranked-win reward, then one ResourceReward per resource with
 * a positive remaining amount, then one PackReward per chest. Last comes a single-card PackReward
 * for each card not already shown in a pack. Copy produces a new instance from the stored changes,
 * and RemoveResources later shrinks one resource change together with its matching reward.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Client;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Rewards;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Configs.General;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Multiplayer
{
    public class UserDataUpdate
    {
        private DataUpdate trophyChange;
        private UserLevelData userLevel;
        private Dictionary<string, DataUpdate> resourceChanges;
        private Dictionary<string, DataUpdate> cardChanges;
        private List<Reward> rewards;
        private List<QuestUpdate> questUpdates;

        /// <summary>
        /// These three read trophyChange directly, so check HasTrophyChange first. Instances made
        /// from resource changes alone carry no trophy data.
        /// </summary>
        public int OldTrophyCount { get { return trophyChange.Previous; } }
        public int NewTrophyCount { get { return trophyChange.Current; } }
        public int TrophyChange { get { return trophyChange.Diff; } }
        public bool HasTrophyChange { get { return trophyChange != null; } }

        public UserLevelData UserLevel { get { return userLevel; } }

        public void ForEachResourceChange(Action<string, DataUpdate> callback)
        {
            // A null dictionary means no resource changes, so the callback is never called.
            if (resourceChanges == null)
            {
                return;
            }

            foreach (var kvp in resourceChanges)
            {
                callback(kvp.Key, kvp.Value);
            }
        }

        public void ForEachCardChange(Action<string, DataUpdate> callback)
        {
            if (cardChanges == null)
            {
                return;
            }

            foreach (var kvp in cardChanges)
            {
                callback(kvp.Key, kvp.Value);
            }
        }

        public List<Reward> Rewards { get { return rewards; } }

        public IList<QuestUpdate> QuestUpdates { get { return questUpdates.AsReadOnly(); } }

        /// <summary>
        /// Builds an update from resource changes only: no trophies, level, cards, chests or
        /// quests, and no ranked-win reward.
        /// </summary>
        public UserDataUpdate(Dictionary<string, DataUpdate> resourceChanges)
            : this(null, 0, false, false, false, null, resourceChanges, null, null, null)
        { }

        public UserDataUpdate(DataUpdate trophyChange, int rankReward, bool wonRankedMatch, bool hasBonusStar, bool hasFirstWin, UserLevelData userLevelData, Dictionary<string, DataUpdate> resourceChanges, Dictionary<string, DataUpdate> cardChanges, List<ChestData> chestData, List<QuestUpdate> questUpdates)
        {
            this.trophyChange = trophyChange;
            userLevel = userLevelData;
            this.resourceChanges = resourceChanges;
            this.cardChanges = cardChanges;
            this.questUpdates = questUpdates;
            rewards = new List<Reward>();

            // The ranked-win reward goes first in the list, ahead of resource and card rewards.
            if (wonRankedMatch)
            {
                rewards.Add(new RankedWinReward(rankReward, hasBonusStar, hasFirstWin));
            }

            if (resourceChanges != null)
            {
                foreach (string resourceId in resourceChanges.Keys)
                {
                    int amount = resourceChanges[resourceId].Received;
                    // The rankReward is taken off the "soft" amount before it is listed. For
                    // example, Received 150 with rankReward 50 gives a ResourceReward of 100; if
                    // nothing is left, no resource reward is added for it.
                    if (resourceId == "soft")
                    {
                        amount -= rankReward;
                    }

                    if (amount > 0)
                    {
                        rewards.Add(new ResourceReward(resourceId, amount, resourceChanges[resourceId].HasAdUpgrade));
                    }
                }
            }

            if (cardChanges != null)
            {
                // Counts, per card id, how many copies are already shown inside pack rewards, so
                // the loop after the chests only adds what is left.
                Dictionary<string, int> references = new Dictionary<string, int>();

                if (chestData != null)
                {
                    //Fallback for 'old' chestdata not containing packcard info
                    for (int i = 0; i < chestData.Count; i++)
                    {
                        ChestData pack = chestData[i];

                        bool sortByRarity = true;
                        // Applies only when there is exactly one chest and its content dictionary
                        // is empty. This writes into the chest's Content dictionary itself, so the
                        // passed-in chest data is changed.
                        if (chestData.Count == 1 && pack.Content.Count == 0)
                        {
                            //Fake a reward as only one card was received
                            foreach (string cardId in cardChanges.Keys)
                            {
                                if (!references.ContainsKey(cardId))
                                    references[cardId] = 0;
                                if (!pack.Content.ContainsKey(cardId))
                                    pack.Content[cardId] = 0;
                                references[cardId]++;
                                pack.Content[cardId]++;
                            }

                            //Reward will be identical so no need to sort
                            sortByRarity = false;
                        }

                        //Convert pack contents to cardrewards
                        var cardRewards = new List<CardReward>();
                        foreach (string cardId in pack.Content.Keys)
                        {
                            cardRewards.Add(new CardReward(cardId, pack.Content[cardId], false));
                        }

                        // After the shuffle, the first card with the highest rarity is moved to
                        // the end of the list; the rest keep their shuffled order. Lists of one
                        // card are left as they are.
                        if (sortByRarity && cardRewards.Count > 1)
                        {
                            //Manual mode, sort rewards so least ugly animation play out
                            cardRewards.Shuffle();
                            var bestRarity = cardRewards.Max(c => c.CardTemplate.Rarity);
                            var bestCard = cardRewards.FirstOrDefault(c => c.CardTemplate.Rarity == bestRarity);
                            cardRewards.Remove(bestCard);
                            cardRewards.Add(bestCard);
                        }

                        List<FusionStoneReward> wildcardRewards = null;

                        if (chestData[i].Wildcards != null)
                        {
                            wildcardRewards = chestData[i].Wildcards.Select(kvp =>
                            {
                                // Each wildcard count is multiplied by a per-key drop size read
                                // from config, which defaults to 0. For example, 2 wildcards with
                                // a configured drop of 5 give a FusionStoneReward of 10.
                                int fusionStoneDrop = GeneralConfig.GetIntFromConfig(string.Format("fusion-stones-{0}-drop", kvp.Key), 0);
                                return new FusionStoneReward(kvp.Key, kvp.Value * fusionStoneDrop);
                            }).ToList();

                            // Remove wildcards from rewards, created through ParseMessage in MatchRewardListener.
                            for (int j = 0; j < wildcardRewards.Count; j++)
                            {
                                // Each pass reduces the first Wildcard-type reward in the list, so
                                // several fusion-stone rewards can all come out of the same entry
                                // until it reaches zero and is removed.
                                Reward overlappingWildcard = rewards.FirstOrDefault(r => { return r.RewardType == RewardDisplay.RewardType.Wildcard; });

                                // If a wildcard reward is found, remove the amount from rewards and remove it from the list if none is left.
                                if (overlappingWildcard != null)
                                {
                                    overlappingWildcard.RemoveAmount(wildcardRewards[j].Amount);
                                    if (overlappingWildcard.Amount <= 0)
                                        rewards.Remove(overlappingWildcard);
                                }
                            }
                        }

                        // Add the pack reward, containing its cardrewards.
                        bool hasAdUpgrade = pack.HasAdUpgrade;
                        rewards.Add(new PackReward(pack.VisualId, cardRewards, wildcardRewards, 1, hasAdUpgrade));

                        // Whatever the pack now holds, including cards filled in above, is added
                        // to references.
                        foreach (string cardId in pack.Content.Keys)
                        {
                            if (!references.ContainsKey(cardId))
                                references[cardId] = 0;
                            references[cardId] += pack.Content[cardId];
                        }
                    }

                }

                foreach (string cardId in cardChanges.Keys)
                {
                    // Each card's received count is reduced by what packs already showed. For
                    // example, 3 received with 2 in packs leaves 1, which becomes its own
                    // PackReward; cards fully covered by packs add nothing.
                    int amount = cardChanges[cardId].Received;
                    int alreadyAccountedFor;
                    if (references.TryGetValue(cardId, out alreadyAccountedFor))
                    {
                        amount -= alreadyAccountedFor;
                    }

                    if (amount > 0)
                    {
                        var hasAdUpgrade = cardChanges[cardId].HasAdUpgrade;
                        var currentCardInfo = Service<ICardConfigManager>.Instance.GetCardTemplate(cardId, 1);

                        // The pack visual is the card's rarity name in lower case followed by
                        // "-card", taken from the level-1 card template.
                        string visual =  currentCardInfo.Rarity.ToString().ToLower() + "-card";
                        List<CardReward> individualCards = new List<CardReward>(){new CardReward(cardId, 1, hasAdUpgrade)};
                        rewards.Add(new PackReward(visual, individualCards, new List<FusionStoneReward>(), 1, false));
                    }
                }
            }
        }

        /// <summary>
        /// Copies the trophy, resource and card DataUpdates with their own Copy and keeps the same
        /// UserLevelData reference. It passes no rank reward, chests or quests, so the copy's
        /// Rewards are rebuilt from resource and card changes alone.
        /// </summary>
        public UserDataUpdate Copy()
        {
            DataUpdate newTrophyChange = trophyChange.Copy();
            Dictionary<string, DataUpdate> newResourceChanges = new Dictionary<string, DataUpdate>();
            foreach (KeyValuePair<string, DataUpdate> kvp in resourceChanges)
            {
                newResourceChanges[kvp.Key] = kvp.Value.Copy();
            }
            Dictionary<string, DataUpdate> newCardChanges = new Dictionary<string, DataUpdate>();
            foreach (KeyValuePair<string, DataUpdate> kvp in cardChanges)
            {
                newCardChanges[kvp.Key] = kvp.Value.Copy();
            }

            return new UserDataUpdate(newTrophyChange, 0, false, false, false, userLevel, newResourceChanges, newCardChanges, null, null);
        }

        public void RemoveResources(string resourceId, int amount)
        {
            // The indexer throws KeyNotFoundException if resourceId has no change entry. Current
            // and Received both drop by amount, while Spent and the ad upgrade flag are kept.
            DataUpdate currentUpdate = resourceChanges[resourceId];
            resourceChanges[resourceId] = new DataUpdate(currentUpdate.Current - amount, currentUpdate.Received - amount, currentUpdate.Spent, currentUpdate.HasAdUpgrade);

            ResourceReward currentReward = rewards.OfType<ResourceReward>().FirstOrDefault(r => r.Resource.Id == resourceId);
            if (currentReward == null)
            {
                return;
            }

            rewards.Remove(currentReward);
            // The old reward is replaced rather than changed. For example, 100 minus 30 re-adds a
            // ResourceReward of 70 at the end of the list with no ad upgrade, while removing more
            // than the reward held leaves no reward at all.
            if (currentReward.Amount - amount < 0)
            {
                return;
            }

            rewards.Add(new ResourceReward(resourceId, currentReward.Amount - amount, false));
        }
    }
}
