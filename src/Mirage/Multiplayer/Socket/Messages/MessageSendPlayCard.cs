/*
 * Plays the card at cardIndex onto targetIndex in the given match; both are plain integers, added
 * to a body that already holds the echo id.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendPlayCard : SendMatchMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.MATCH_PLAY_CARD;

		public MessageSendPlayCard(string matchId, int cardIndex, int targetIndex)
		{
			data.AddField("matchId", matchId);
			data.AddField("cardIndex", cardIndex);
			data.AddField("targetIndex", targetIndex);
		}
	}
}
