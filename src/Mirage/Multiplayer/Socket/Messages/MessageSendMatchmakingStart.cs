/*
 * Starts matchmaking with the chosen deck id and game mode string, both sent in a fresh JSON body.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendMatchmakingStart : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.MATCHMAKING_START;

		public MessageSendMatchmakingStart(string selectedDeckId, string gameMode)
		{
			var data = new JSONObject();
			data.AddField("deckId", selectedDeckId);
			data.AddField("mode", gameMode);
			this.data = data;
		}
	}
}
