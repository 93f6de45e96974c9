/*
 * Outgoing GET_RESOURCES message that always carries an amount field. The resource field is added
 * only when a non-null, non-empty resource name is given.
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendGetResources : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.GET_RESOURCES; } }

		public MessageSendGetResources (string resource, int amount)
		{
			var data = new JSONObject ();
			if (!string.IsNullOrEmpty (resource)) {
				data.AddField ("resource", resource);
			}
			data.AddField ("amount", amount);
			this.data = data;
		}
	}
}
