/*
 * Accepts or declines a challenge identified by its token. The deck id is sent in both cases, so
 * declining still needs a value for it.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendChallengeResponse : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.CHALLENGE_RESPONSE;

		public MessageSendChallengeResponse(string token, bool accept, string deckId)
		{
			var data = new JSONObject();
			data.AddField("token", token);
			data.AddField("accept", accept);
			data.AddField("deckId", deckId);
			this.data = data;
		}
	}
}
