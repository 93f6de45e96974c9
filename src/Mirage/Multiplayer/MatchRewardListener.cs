/*
 * Turns a MATCH_RESULT socket message into a MatchEndData. It fills in missing trophy data from
 * the current user and passes the reward fields to MessageDataUtility.ParseRewardsData. It then
 * copies each player's entry into a PlayerData and builds a reason phrase from the result reason
 * and whether the local player won. ParseMessage returns false with a null result when the message
 * carries no match results.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Quest;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public class MatchRewardListener : ServerMessageListener<MessageReceiveMatchResult, MatchEndData>
    {
        private ServiceReference<UserDataService> userDataService;
        private ServiceReference<QuestService> questService;
        private ServiceReference<GameDataService> gameDataService;

        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.MATCH_RESULT; } }

        protected override bool ParseMessage(MessageReceiveMatchResult message, out MatchEndData matchEndData)
        {
            if(message.matchResults == null)
            {
                matchEndData = null;
                return false;
            }

            // When the server sends no trophy data, a no-change record is written into the message
            // itself. It uses the user's current TrophyCount for both previous and current, so the
            // later reward parsing gets a trophy value.
            if (message.matchResults.rewards.trophies == null)
            {
                message.matchResults.rewards.trophies = new TrophyRewardData
                {
                    current = userDataService.Reference.UserData.TrophyCount,
                    previous = userDataService.Reference.UserData.TrophyCount,
                    dif = 0,
                };
            }

            bool didWin = message.matchResults.winner;

            ReceivedRewardsData rewards = message.matchResults.rewards;
            // The rank reward counts as a ranked win only when the player won and the current game
            // type is Ranked; losses and other modes pass false.
            UserDataUpdate userDataUpdate = MessageDataUtility.ParseRewardsData(rewards.trophies, rewards.rankReward, didWin && gameDataService.Reference.GameType == GameType.Ranked, rewards.hasBonusStar, rewards.hasFirstWin, rewards.level, rewards.resources, rewards.cards, null, rewards.chests, message.matchResults.quests);

            List<PlayerData> playerData = new List<PlayerData>();
            foreach (string playerId in message.matchResults.players.Keys)
            {
                playerData.Add(new PlayerData(playerId, message.matchResults.players[playerId].deck, message.matchResults.players[playerId].kingdom, message.matchResults.players[playerId].rank, message.matchResults.players[playerId].trophies));
            }

            string reason = "";
            // Examples: a win by Conceded gives "opponent conceded", a loss by Default gives
            // "opponent won", and a loss by Timeout gives "timed out". Any other reason value
            // leaves the string empty.
            switch (message.matchResults.reason)
            {
                case ReasonType.Default:
                    reason += (didWin ? "" : "opponent ") + "won";
                    break;
                case ReasonType.Conceded:
                    reason += (didWin ? "opponent " : "") + "conceded";
                    break;
                case ReasonType.Timeout:
                    reason += (didWin ? "opponent " : "") + "timed out";
                    break;
            }
            matchEndData = new MatchEndData(userDataUpdate, didWin, reason, playerData);
            return true;
        }
    }
}
