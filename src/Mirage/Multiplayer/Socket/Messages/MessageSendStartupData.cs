/*
 * Socket message that sends a config hash as a startup-data message.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages {
	public class MessageSendStartupData : BaseSocketMessage {
		public override int MessageTypeID { get { return (int)SocketSendMessageType.STARTUP_DATA; } }


		public MessageSendStartupData(string configHash) {
			this.data = new global::Obbetro.JSONObject();
			// Sent as the JSON field hash.
			this.data.AddField("hash", configHash);
		}
	}
}
