/*
 * Reuses UserProductData's fields unchanged as the user products reply.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveUserProducts : UserProductData
	{

	}
}
