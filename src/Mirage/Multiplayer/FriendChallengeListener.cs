/*
 * Converts a friend-challenge server message into the challenge token, the sender's uid and the
 * game mode, and always accepts the message.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer {
    public class FriendChallengeListener : ServerMessageListener<MessageReceiveChallengeFriend, IFriendChallengeData> {
        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.CHALLENGE_FRIEND; } }

        protected override bool ParseMessage(MessageReceiveChallengeFriend message, out IFriendChallengeData friendData) {
            
            friendData = new FriendChallengeData {
                Token = message.token,
                FriendUid = message.from,
                Mode = message.mode
            };
            
            return true;
        }

        /// <summary>
        /// Private implementation with settable properties, handed out only through the interface.
        /// </summary>
        private class FriendChallengeData : IFriendChallengeData {
            public string Token { get; set; }
            public string FriendUid { get; set; }
            public string Mode { get; set; }
        }
    }
}
