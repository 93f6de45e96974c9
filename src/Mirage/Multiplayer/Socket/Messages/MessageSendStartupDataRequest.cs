using Pelsara.Obbetro.Messages;
using Obbetro;
using Pelsara.Obbetro.Serialization;
using Pelsara.Obbetro.Constraints;
using Pelsara.Mirage.Multiplayer.Socket.Constants;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendStartupDataRequest : BaseSocketMessage
	{
		public override int MessageTypeID => 40;

		/// <summary>
		/// Sends the cached config hash so the server can tell whether the client's config is
		/// current.
		/// </summary>
		public MessageSendStartupDataRequest(string configHash)
		{
			var data = new JSONObject();
			data.AddField("hash", configHash);
			this.data = data;
		}
	}
}
