/*
 * Outgoing GAMEPLAY_CHEAT socket message. Its JSON payload holds the cheat string and the matchId
 * it is sent for.
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendGameplayCheat : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.GAMEPLAY_CHEAT; } }

		public MessageSendGameplayCheat (string cheat, string matchId)
		{
			var data = new JSONObject ();
			data.AddField("cheat", cheat);
			data.AddField ("matchId", matchId);
			this.data = data;
		}
	}
}
