using Obbetro;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Obbetro.Constraints;
using Pelsara.Mirage.Multiplayer.Socket.Constants;
using Pelsara.Obbetro.Serialization;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	/// <summary>
	/// Asks to resume a match; the reply is MessageReceiveMatchResume.
	/// </summary>
	public class MessageSendMatchResume : SendMatchMessage
	{
		public override int MessageTypeID => 85;

		public MessageSendMatchResume(string matchId)
		{
			data.AddField("matchId", matchId);
		}
	}
}
