/*
 * Asks to resume a match by id; the body also carries the echo id from the base class.
 */
using Obbetro;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendMatchResume : SendMatchMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.MATCH_RESUME;

		public MessageSendMatchResume(string matchId)
		{
			data.AddField("matchId", matchId);
		}
	}
}
