/*
 * Cancels the quest at the given index; the body is created directly on the inherited data field.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendQuestCancel : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.QUEST_CANCEL;

		public MessageSendQuestCancel(int questIndex)
		{
			data = new JSONObject();
			data.AddField("questIndex", questIndex);
		}
	}
}
