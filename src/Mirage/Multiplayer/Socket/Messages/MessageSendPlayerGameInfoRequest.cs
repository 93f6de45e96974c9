using Pelsara.Obbetro.Messages;
using Obbetro;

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
