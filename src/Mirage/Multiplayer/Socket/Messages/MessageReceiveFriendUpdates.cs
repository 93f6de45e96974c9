/*
 * Batch of friend entries, each given as an array of strings.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveFriendUpdates
	{
		public string[][] friends;
	}
}
