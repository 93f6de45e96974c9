/*
 * Forfeits a match; the match id is added beside the echo request id that the base constructor
 * set.
 */
using Obbetro;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendMatchForfeit : SendMatchMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.MATCH_FORFEIT;

		public MessageSendMatchForfeit(string matchId)
		{
			data.AddField("matchId", matchId);
		}
	}
}
