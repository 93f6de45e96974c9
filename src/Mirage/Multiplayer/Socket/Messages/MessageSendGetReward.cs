/*
 * Outgoing GET_REWARD socket message. Its JSON payload holds a single rewardId field set to the
 * given id.
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendGetReward : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.GET_REWARD; } }

		public MessageSendGetReward (string rewardId)
		{
			var data = new JSONObject ();
			data.AddField ("rewardId", rewardId);
			this.data = data;
		}
	}
}
