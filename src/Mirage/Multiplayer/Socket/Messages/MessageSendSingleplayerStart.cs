/*
 * Starts a campaign stage with a chosen deck under the type CAMPAIGN_START; the deck and stage ids
 * go in a fresh JSON body.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendSingleplayerStart : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.CAMPAIGN_START;

		public MessageSendSingleplayerStart(string selectedDeckId, string stageId)
		{
			var data = new JSONObject();
			data.AddField("deckId", selectedDeckId);
			data.AddField("stageId", stageId);
			this.data = data;
		}
	}
}
