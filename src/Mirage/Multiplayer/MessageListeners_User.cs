/*
 * Maps quest-related socket messages to client data. QuestCompleteListener and QuestRewardListener
 * both answer QUEST_COMPLETE: one parses the quest progress and the other parses the rewards into
 * a UserDataUpdate. Cancel and refresh messages also yield a UserQuestProgress, while match-result
 * and quest-get messages hand back int arrays taken as they stand. Every ParseMessage returns
 * false when the part it needs is null and true otherwise.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer
{
    public class QuestCompleteListener : ServerMessageListener<MessageReceiveQuestComplete, UserQuestProgress>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.QUEST_COMPLETE; }
        }
        
        /// <summary>
        /// Returns false and leaves result null when quests is absent. A QUEST_COMPLETE message
        /// carrying only rewards yields nothing here, while QuestRewardListener, bound to the same
        /// socket type, can still handle it.
        /// </summary>
        protected override bool ParseMessage(MessageReceiveQuestComplete message, out UserQuestProgress result)
        {
            result = null;
            if (message.quests == null)
            {
                return false;
            }
            result = MessageDataUtility.ParseQuestUserData(message.quests);
            return true;
        }
    }

    public class QuestRewardListener : ServerMessageListener<MessageReceiveQuestComplete, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.QUEST_COMPLETE; }
        }

        protected override bool ParseMessage(MessageReceiveQuestComplete message, out UserDataUpdate userDataUpdate)
        {
            userDataUpdate = null;
            if (message.rewards == null)
            {
                return false;
            }
            
            // hasFirstWin is passed as isNRE. The arguments to ParseRewardsData follow the same
            // order as in the other reward listeners, with false and null in the third and ninth
            // places.
            var trophyRewardData = message.rewards.trophies;
            var isNRE = message.rewards.hasFirstWin;
            var hasBonusStar = message.rewards.hasBonusStar;
            
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyRewardData, message.rewards.rankReward, false,
                hasBonusStar, isNRE, message.rewards.level, message.rewards.resources, message.rewards.cards, null, message.rewards.chests);
            return true;
        }
    }
    
    public class QuestProgressionListener : ServerMessageListener<MessageReceiveMatchResult, int[]>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCH_RESULT; }
        }

        protected override bool ParseMessage(MessageReceiveMatchResult message, out int[] obj)
        {
            // Starts as an empty array so a false return never leaves obj null. On success,
            // matchResults.quests is handed back as given, with no null check of its own.
            obj = new int[0];
            if (message.matchResults == null)
            {
                return false;
            }

            obj =  message.matchResults.quests;
            return true;
        }
    }

    public class QuestCancelListener : ServerMessageListener<MessageReceiveQuestCancel, UserQuestProgress>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.QUEST_CANCEL; }
        }

        protected override bool ParseMessage(MessageReceiveQuestCancel message, out UserQuestProgress result)
        {
            // Same rule as QuestCompleteListener: a null quests gives false with a null result.
            result = null;
            if (message.quests == null)
            {
                return false;
            }

            result = MessageDataUtility.ParseQuestUserData(message.quests);
            return true;

        }
    }

    public class QuestRefreshListener : ServerMessageListener<MessageRecieveQuestRefresh, UserQuestProgress>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.QUEST_REFRESH; }
        }
        
        protected override bool ParseMessage(MessageRecieveQuestRefresh message, out UserQuestProgress result)
        {
            result = null;
            if (message.quests == null)
            {
                return false;
            }

            // Unlike the complete and cancel listeners, refresh also passes the quest reset timer,
            // so timers must be present whenever quests is.
            result = MessageDataUtility.ParseQuestUserData(message.quests, message.timers.questReset);
            return true;
        }
    }

    public class QuestGetListener : ServerMessageListener<MessageReceiveQuestGet, int[]>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.QUEST_GET; }
        }
        
        protected override bool ParseMessage(MessageReceiveQuestGet message, out int[] obj)
        {
            // Empty array on the false path, as in QuestProgressionListener; otherwise the
            // message's own array is returned.
            obj = new int[0];
            if (message.quests == null)
            {
                return false;
            }

            obj = message.quests;
            return true;

        }
    }
}
