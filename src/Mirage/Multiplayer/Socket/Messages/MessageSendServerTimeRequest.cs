using Pelsara.Obbetro.Messages;
using Pelsara.Obbetro.Serialization;
using Pelsara.Obbetro.Constraints;
using Pelsara.Mirage.Multiplayer.Socket.Constants;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendServerTimeRequest : BaseSocketMessage
	{
		public override int MessageTypeID => 20;

		public MessageSendServerTimeRequest()
		{

		}
	}
}
