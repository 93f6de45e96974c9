/*
 * Challenges a friend by uid with a chosen deck and game mode. The rank field is always sent as 1,
 * whatever the caller's actual rank.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendChallengeFriend : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.CHALLENGE_FRIEND;

		public MessageSendChallengeFriend(string uid, string selectedDeckId, string gameMode)
		{
			var data = new JSONObject();
			data.AddField("uid", uid);
			data.AddField("deckId", selectedDeckId);
			data.AddField("mode", gameMode);
			data.AddField("rank", 1);
			this.data = data;
		}
	}
}
