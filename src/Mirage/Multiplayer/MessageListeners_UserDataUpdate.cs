/*
 * Converts reward, matchmaking and player-info socket messages into client data, and defines
 * QuestDataUpdate to hold one quest's progress. Five listeners map a ReceivedRewardsData straight
 * to a UserDataUpdate through MessageDataUtility.ParseRewardsData, and they differ only in the
 * socket type they answer. The two matchmaking listeners ignore their message and always report
 * true. ReceivePlayerGameInfoListener does the real work: it merges a list of gifted rewards into
 * one ReceivedRewardsData per context and then parses each into a GiftedRewardData.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Holds one quest's id, progress, cancel flag and reward-granted flag, all fixed by the
    /// constructor; only ResetTime can change afterwards.
    /// </summary>
    public class QuestDataUpdate
    {
        private string questId;
        private int questProgress;
        private bool canCancel;

        private bool grantedRewards;
        /// <summary>
        /// Not set by the constructor, so it stays default(DateTime) until ResetTime is assigned.
        /// </summary>
        private DateTime resetTime;

        public string QuestId
        {
            get { return questId; }
        }

        public int QuestProgress
        {
            get { return questProgress; }
        }

        public bool CanCancel
        {
            get { return canCancel; }
        }

        public bool GrantedRewards
        {
            get { return grantedRewards; }
        }

        public DateTime ResetTime { get { return resetTime; } set { resetTime = value; } }

        /// <summary>
        /// Only questProgress is required; the rewardsGranted parameter feeds the GrantedRewards
        /// property.
        /// </summary>
        public QuestDataUpdate(int questProgress, string questId = "", bool canCancel = false, bool rewardsGranted = false)
        {
            this.questProgress = questProgress;
            this.questId = questId;
            this.canCancel = canCancel;
            grantedRewards = rewardsGranted;
        }
    }

    /// <summary>
    /// Recieve message when ad has finished and rewards player
    /// </summary>
    public class ReceiveAdRewardListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.AD_REWARD; }
        }

        /// <summary>
        /// Same mapping as every reward listener in this file: hasFirstWin goes in as isNRE, with
        /// false and null in the third and ninth argument places. The method never returns false.
        /// </summary>
        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate data)
        {
            var trophyRewardData = message.trophies;
            var isNRE = message.hasFirstWin;
            var hasBonusStar = message.hasBonusStar;
            
            data = MessageDataUtility.ParseRewardsData(trophyRewardData, message.rankReward, false,
                hasBonusStar, isNRE, message.level, message.resources, message.cards, null, message.chests);
            return true;
        }
    }

    /// <summary>
    /// Receive message when cards have been given to player
    /// </summary>
    public class ReceiveCardsListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.RECEIVE_CARDS; }
        }

        /// <summary>
        /// Parses exactly as ReceiveAdRewardListener does; only the RECEIVE_CARDS socket type
        /// differs.
        /// </summary>
        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate userDataUpdate)
        {
            var trophyRewardData = message.trophies;
            var isNRE = message.hasFirstWin;
            var hasBonusStar = message.hasBonusStar;
            
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyRewardData, message.rankReward, false,
                hasBonusStar, isNRE, message.level, message.resources, message.cards, null, message.chests);
            return true;
        }
    }

    /// <summary>
    /// Receive message when Kongregate login rewards have been given to player
    /// </summary>
    public class ReceiveKongLoginRewardListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.KONG_LOGIN_REWARD; }
        }

        /// <summary>
        /// Identical parsing again, bound to KONG_LOGIN_REWARD.
        /// </summary>
        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate data)
        {
            var trophyRewardData = message.trophies;
            var isNRE = message.hasFirstWin;
            var hasBonusStar = message.hasBonusStar;
            
            data = MessageDataUtility.ParseRewardsData(trophyRewardData, message.rankReward, false,
                hasBonusStar, isNRE, message.level, message.resources, message.cards, null, message.chests);
            return true;
        }
    }

    /// <summary>
    /// Receive message when player has requested to cancel matchmaking process.
    /// </summary>
    public class ReceiveMatchmakingCancelledListener : ServerMessageListener<MessageReceiveMatchmakingCancelled, bool>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCHMAKING_CANCEL; }
        }

        /// <summary>
        /// The message content is not read; succes is always true, so the result only signals that
        /// a cancel message arrived.
        /// </summary>
        protected override bool ParseMessage(MessageReceiveMatchmakingCancelled message, out bool succes)
        {
            succes = true;
            return true;
        }
    }

    /// <summary>
    /// Recive message when matchmaking has started.
    /// </summary>
    public class ReceiveMatchmakingStartedListener : ServerMessageListener<MessageReceiveMatchmakingStarted, bool>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCHMAKING_START; }
        }

        protected override bool ParseMessage(MessageReceiveMatchmakingStarted message, out bool succes)
        {
            // Same as the cancel listener: always true, whatever the message holds.
            succes = true;
            return true;
        }
    }

    /// <summary>
    /// Receive message with the player's game info and the rewards gifted to the player
    /// </summary>
    public class ReceivePlayerGameInfoListener : ServerMessageListener<MessageReceivePlayerGameInfo, PlayerGameInfoData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.PLAYER_GAME_INFO; }
        }

        protected override bool ParseMessage(MessageReceivePlayerGameInfo message, out PlayerGameInfoData data)
        {
            // Preset to an empty list, so a null or empty rewards array returns true with no
            // gifted rewards instead of a null result.
            data = new PlayerGameInfoData(new List<GiftedRewardData>());
            if (message.rewards == null || message.rewards.Length == 0) return true;
            //We have to group rewards by their context.
            var contextGroups = new Dictionary<string, ReceivedRewardsData>();
            // Each entry's context is a dictionary key, so it must be non-null; entries that share
            // a context are folded into the same container.
            for (var i = 0; i < message.rewards.Length; i++)
            {
                var rewardsContainer = message.rewards[i].rewards;
                ReceivedRewardsData contextContainer;
                if (!contextGroups.TryGetValue(message.rewards[i].context, out contextContainer))
                {
                    // A new container must come with usable cards and resources dictionaries,
                    // since both are read below without null checks. The incoming entry's own
                    // cards and resources are read the same way.
                    contextContainer = new ReceivedRewardsData();
                    contextGroups[message.rewards[i].context] = contextContainer;
                }
                //merge cards
                foreach (var card in rewardsContainer.cards.Keys)
                {
                    RewardData cardCounter;
                    if (!contextContainer.cards.TryGetValue(card, out cardCounter))
                    {
                        cardCounter = new RewardData();
                        contextContainer.cards[card] = cardCounter;
                    }

                    // Counts add up while current keeps the larger value. For example, two entries
                    // for one card with received 2 and 3 and current 10 and 12 give received 5 and
                    // current 12.
                    cardCounter.received += rewardsContainer.cards[card].received;
                    cardCounter.spent += rewardsContainer.cards[card].spent;
                    cardCounter.current = Math.Max(cardCounter.current, rewardsContainer.cards[card].current);
                }
                //Merge chests
                //Since we can't group chests by other criteria we simply agregate their availability
                if (rewardsContainer.chests != null)
                {
                    if (contextContainer.chests == null)
                    {
                        // Starts with empty arrays so the Concat calls below always have something
                        // on the left-hand side.
                        contextContainer.chests = new ChestRewardData
                        {
                            visualIds = new string[0],
                            contents = new Dictionary<string, int>[0],
                            wildcards = new Dictionary<string, int>[0],
                            hasAdUpgrades = new bool[0],
                        };
                    }

                    // Incoming chests are appended only when they list at least one visual id. A
                    // missing contents, wildcards or hasAdUpgrades array counts as empty. For
                    // example, a context already holding 1 chest plus an entry with 2 ends up with
                    // 3 visual ids.
                    if (rewardsContainer.chests.visualIds.Length > 0)
                    {
                        var visualIds = rewardsContainer.chests.visualIds;
                        var contents = rewardsContainer.chests.contents ?? new Dictionary<string, int>[0];
                        var wildcards = rewardsContainer.chests.wildcards ?? new Dictionary<string, int>[0];
                        var hasAdUpgrades = rewardsContainer.chests.hasAdUpgrades ?? new bool[0];
                        contextContainer.chests.visualIds = contextContainer.chests.visualIds.Concat(visualIds).ToArray();
                        contextContainer.chests.contents = contextContainer.chests.contents.Concat(contents).ToArray();
                        contextContainer.chests.wildcards = contextContainer.chests.wildcards.Concat(wildcards).ToArray();
                        contextContainer.chests.hasAdUpgrades = contextContainer.chests.hasAdUpgrades.Concat(hasAdUpgrades).ToArray();
                    }
                }
                //Merge rewards
                foreach (var reward in rewardsContainer.resources.Keys)
                {
                    RewardData rewardData;
                    if (!contextContainer.resources.TryGetValue(reward, out rewardData))
                    {
                        rewardData = new RewardData();
                        contextContainer.resources[reward] = rewardData;
                    }

                    // Same rule as for cards: received and spent are summed, and current keeps the
                    // maximum.
                    rewardData.received += rewardsContainer.resources[reward].received;
                    rewardData.spent += rewardsContainer.resources[reward].spent;
                    rewardData.current = Math.Max(rewardData.current, rewardsContainer.resources[reward].current);
                }
                //Take max received level so we can display a sinlge reward element
                if (rewardsContainer.level != null)
                {
                    var receivedLevelContainer = contextContainer.level;
                    if (receivedLevelContainer == null)
                    {
                        // Three slots, each merged by maximum, so every incoming level array needs
                        // at least three elements. For example, [2,5,1] and [3,4,1] give [3,5,1].
                        receivedLevelContainer = new int[3];
                        contextContainer.level = receivedLevelContainer;
                    }

                    receivedLevelContainer[0] = Math.Max(receivedLevelContainer[0], rewardsContainer.level[0]);
                    receivedLevelContainer[1] = Math.Max(receivedLevelContainer[1], rewardsContainer.level[1]);
                    receivedLevelContainer[2] = Math.Max(receivedLevelContainer[2], rewardsContainer.level[2]);
                }
            }

            //Generate final reward data.
            var results = new List<GiftedRewardData>();
            // Only cards, chests, resources and level were merged above. The trophies, rankReward,
            // hasFirstWin and hasBonusStar of a grouped container are never copied from the
            // entries, so they hold whatever a new ReceivedRewardsData starts with. One
            // GiftedRewardData is made for each distinct context, in dictionary enumeration order,
            // which is not a guaranteed order.
            foreach (var context in contextGroups.Keys)
            {
                var rewards = contextGroups[context];
                var trophyRewardData = rewards.trophies;
                var isNRE = rewards.hasFirstWin;
                var hasBonusStar = rewards.hasBonusStar;
                var parsedRewards = MessageDataUtility.ParseRewardsData(trophyRewardData, rewards.rankReward, false,
                    hasBonusStar, isNRE, rewards.level, rewards.resources, rewards.cards, null, rewards.chests);
                results.Add(new GiftedRewardData(context, parsedRewards));
            }

            // Replaces the empty preset result with the grouped one.
            data = new PlayerGameInfoData(results);
            return true;
        }


    }

    /// <summary>
    /// Recieve message when player has claimed resources
    /// </summary>
    public class ReceiveResourcesListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.RECEIVE_RESOURCES; }
        }

        /// <summary>
        /// Same parsing as the other reward listeners, bound to RECEIVE_RESOURCES.
        /// </summary>
        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate userDataUpdate)
        {
            var trophyRewardData = message.trophies;
            var isNRE = message.hasFirstWin;
            var hasBonusStar = message.hasBonusStar;
            
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyRewardData, message.rankReward, false,
                hasBonusStar, isNRE, message.level, message.resources, message.cards, null, message.chests);
            return true;
        }
    }

    /// <summary>
    /// Receive message when rewards have been given to player
    /// </summary>
    public class ReceiveRewardListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.RECEIVE_REWARD; }
        }

        /// <summary>
        /// Same parsing once more, bound to RECEIVE_REWARD.
        /// </summary>
        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate userDataUpdate)
        {
            var trophyRewardData = message.trophies;
            var isNRE = message.hasFirstWin;
            var hasBonusStar = message.hasBonusStar;
            
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyRewardData, message.rankReward, false,
                hasBonusStar, isNRE, message.level, message.resources, message.cards, null, message.chests);
            return true;
        }
    }
}
