using Pelsara.Obbetro.Messages;
using Obbetro;
using Pelsara.Obbetro.Serialization;
using Pelsara.Obbetro.Constraints;
using Pelsara.Mirage.Multiplayer.Socket.Constants;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendPlayerGameInfoRequest : BaseSocketMessage
	{
		public override int MessageTypeID => 45;

		public MessageSendPlayerGameInfoRequest()
		{

		}
	}
}
