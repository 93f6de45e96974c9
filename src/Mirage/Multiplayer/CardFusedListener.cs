/*
 * Turns a card-fused server message into two results: the fused card's new experience and level,
 * and a user update that carries only the player's level and resources.
 */
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer {
    
    public class CardFusedListener : ServerMessageListener<MessageReceiveCardFused, CardDataUpdate, UserDataUpdate> {

        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.CARD_FUSED; } }

        protected override bool ParseMessage(MessageReceiveCardFused message, out CardDataUpdate cardDataUpdate, out UserDataUpdate userDataUpdate) {

            cardDataUpdate = new CardDataUpdate(message.card.cardId, message.card.exp, message.card.level);
            // Only the level and resources are passed to the reward parser; the other reward
            // fields are given as null, zero or false.
            userDataUpdate = MessageDataUtility.ParseRewardsData(null, 0, false, false, false, message.level, message.resources, null, null, null, null);
            return true;
        }

    }
}
