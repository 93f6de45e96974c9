/*
 * Socket message that sends the user's display name as a save-profile message.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages {
	public class MessageSendProfile : BaseSocketMessage {
		public override int MessageTypeID { get { return (int)SocketSendMessageType.SAVE_PROFILE; } }

		public MessageSendProfile(UserData userData) {
			this.data = new global::Obbetro.JSONObject();
			// Sent as the JSON field displayName.
			this.data.AddField("displayName", userData.DisplayName);
		}
	}
}
