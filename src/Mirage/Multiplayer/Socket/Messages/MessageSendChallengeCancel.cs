/*
 * Asks the server to cancel a challenge, sending only the given token under "token" in a new JSON
 * body.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendChallengeCancel : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.CHALLENGE_CANCEL;

		public MessageSendChallengeCancel(string token)
		{
			var data = new JSONObject();
			data.AddField("token", token);
			this.data = data;
		}
	}
}
