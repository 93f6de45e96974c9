/*
 * Quest list after a cancel, with each quest given as a string array.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveQuestCancel
	{
		public string[][] quests;
	}
}
