/*
 * Holds plain string fields for an incoming friend challenge: from, token and mode.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveChallengeFriend
	{
		public string from;
		public string token;
		public string mode;
	}
}
