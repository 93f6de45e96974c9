/*
 * Base for match requests: its constructor stores a fresh GUID string as the request id and puts
 * it under "echo" in a new body, which subclass constructors then extend.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public abstract class SendMatchMessage : BaseSocketMessage
	{
		private string requestId;

		public string RequestId => requestId;

		public SendMatchMessage()
		{
			requestId = System.Guid.NewGuid().ToString();

			var data = new global::Obbetro.JSONObject();
			data.AddField("echo", requestId);

			this.data = data;
		}
	}
}
