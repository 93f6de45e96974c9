/*
 * Quest list after completion, with each quest as a string array, plus the rewards received.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveQuestComplete
	{
		public string[][] quests;
		public ReceivedRewardsData rewards;
	}
}
