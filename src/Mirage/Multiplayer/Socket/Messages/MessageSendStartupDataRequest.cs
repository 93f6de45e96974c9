/*
 * Requests startup data, sending a configuration hash under "hash"; the startup reply carries a
 * field of the same name.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendStartupDataRequest : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.STARTUP_DATA;

		public MessageSendStartupDataRequest(string configHash)
		{
			var data = new JSONObject();
			data.AddField("hash", configHash);
			this.data = data;
		}
	}
}
