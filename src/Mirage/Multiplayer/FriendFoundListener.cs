/*
 * Builds a friend entry from a friend-found message. The message's status array is read by
 * position: uid, name, level, availability and list status. The last three are parsed as integers
 * and cast to their types.
 */
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer {
    public class FriendFoundListener : ServerMessageListener<MessageReceiveFriendFound, IFriendData> {
        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.FRIEND_FOUND; } }

        protected override bool ParseMessage(MessageReceiveFriendFound message, out IFriendData friend) {
            friend = new FriendData {
                UserId = message.status[0],
                Name = message.status[1],
                Level = int.Parse(message.status[2]),
                AvailabilityStatus = (FriendAvaiabilityStatus)int.Parse(message.status[3]),
                ListStatus = (FriendListStatus)int.Parse(message.status[4]),
            };
            return true;
        }

        private class FriendData : IFriendData {
            public string UserId { get; set; }
            public string Name { get; set; }
            public int Level { get; set; }
            public FriendAvaiabilityStatus AvailabilityStatus { get; set; }
            public FriendListStatus ListStatus { get; set; }
        }
    }
}
