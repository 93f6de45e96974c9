/*
 * Converts a challenge-response server message into the challenge sender's uid and a flag saying
 * whether the challenge was cancelled. The message is always accepted.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer {
    public class ChallengeResponseListener : ServerMessageListener<MessageReceiveChallengeResponse, IChallengeResponseData> {
        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.CHALLENGE_RESPONSE; } }

        protected override bool ParseMessage(MessageReceiveChallengeResponse message, out IChallengeResponseData friendData) {

            friendData = new ChallengeResponseData {
                FriendUid = message.from,
                Cancelled = message.cancel
            };

            return true;
        }

        /// <summary>
        /// A private implementation, so callers only see the read-only interface.
        /// </summary>
        private class ChallengeResponseData : IChallengeResponseData {
            public string FriendUid { get; set; }
            public bool Cancelled { get; set; }
        }
    }
}
