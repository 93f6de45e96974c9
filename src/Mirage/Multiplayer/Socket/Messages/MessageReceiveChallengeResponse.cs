/*
 * Answer to a challenge: who sent it and whether it was cancelled.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveChallengeResponse
	{
		public string from;
		public bool cancel;
	}
}
