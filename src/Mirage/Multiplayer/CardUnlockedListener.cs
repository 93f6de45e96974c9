/*
 * Turns a card-unlocked server message into a user update that carries the player's level,
 * resources and the unlocked cards. All other reward fields are left empty.
 */
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer {
    
    public class CardUnlockedListener : ServerMessageListener<Socket.Messages.MessageReceiveCardUnlocked,UserDataUpdate> {

        protected override Socket.Messages.SocketReceiveMessageType socketMessageType { get { return Socket.Messages.SocketReceiveMessageType.CARD_UNLOCKED; } }

        protected override bool ParseMessage(Socket.Messages.MessageReceiveCardUnlocked message, out UserDataUpdate userDataUpdate) {

            userDataUpdate = Socket.Messages.MessageDataUtility.ParseRewardsData(null, 0, false, false, false, message.level, message.resources, message.cards, null, null, null);
	        return true;
        }

    }
}
