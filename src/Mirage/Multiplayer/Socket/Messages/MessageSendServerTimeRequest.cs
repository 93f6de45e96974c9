using Pelsara.Obbetro.Messages;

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
