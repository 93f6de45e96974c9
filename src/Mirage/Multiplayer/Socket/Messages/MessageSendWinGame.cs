/*
 * Outgoing WIN_GAME socket message. Its JSON payload holds only the matchId of the given match.
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendWinGame : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.WIN_GAME; } }

		public MessageSendWinGame (string matchId)
		{
			var data = new JSONObject ();
			data.AddField ("matchId", matchId);
			this.data = data;
		}
	}
}
