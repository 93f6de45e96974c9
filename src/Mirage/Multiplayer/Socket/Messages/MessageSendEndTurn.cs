/*
 * Ends the turn in a match by adding the match id to the echo-stamped data from SendMatchMessage.
 */
using Obbetro;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendEndTurn : SendMatchMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.MATCH_END_TURN;

		public MessageSendEndTurn(string matchId)
		{
			data.AddField("matchId", matchId);
		}
	}
}
