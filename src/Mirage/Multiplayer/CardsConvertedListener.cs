/*
 * Turns a CARDS_CONVERTED server message into a UserDataUpdate by passing the message's rewards
 * fields to MessageDataUtility.ParseRewardsData, and always reports success.
 */
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class CardsConvertedListener : ServerMessageListener<MessageReceiveCardsConverted, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.CARDS_CONVERTED;

        protected override bool ParseMessage(MessageReceiveCardsConverted message, out UserDataUpdate userDataUpdate)
        {
            var trophyRewards = message.rewards.trophies;
            bool firstWin = message.rewards.hasFirstWin;
            bool bonusStar = message.rewards.hasBonusStar;

            // Argument order matters: bonusStar goes before firstWin here, the reverse of the
            // reads above. A message with null rewards throws at the first read.
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyRewards, message.rewards.rankReward, false,
                bonusStar, firstWin, message.rewards.level, message.rewards.resources, message.rewards.cards, null,
                message.rewards.chests, null);

            return true;
        }
    }
}
