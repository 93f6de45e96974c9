/*
 * Quest refresh reply: new quests as string arrays plus updated timer configuration.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageRecieveQuestRefresh
	{
		public string[][] quests;
		public TimerConfigData timers;
	}
}
