/*
 * Completes the quest at the given index, sent as questIndex in a new JSON body.
 */
using Obbetro;
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendQuestComplete : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.QUEST_COMPLETE;

		public MessageSendQuestComplete(int questIndex)
		{
			data = new JSONObject();
			data.AddField("questIndex", questIndex);
		}
	}
}
