/*
 * Quest reply holding the quests as a plain array of integers.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveQuestGet
	{
		public int[] quests;
	}
}
