/*
 * Sends an emote in a match; the base constructor has already created data holding the echo id, so
 * these fields are added to it.
 */
using Obbetro;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendEmote : SendMatchMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.MATCH_EMOTE;

		public MessageSendEmote(string matchId, string emoteId)
		{
			data.AddField("matchId", matchId);
			data.AddField("emote", emoteId);
		}
	}
}
