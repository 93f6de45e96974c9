/*
 * Outgoing QUEST_INCR socket message. The questId argument is sent under the JSON field name
 * "index".
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendQuestProgress : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.QUEST_INCR; } }

		public MessageSendQuestProgress (int questId)
		{
			var data = new JSONObject();
			data.AddField("index", questId);
			this.data = data;
		}
	}
}
