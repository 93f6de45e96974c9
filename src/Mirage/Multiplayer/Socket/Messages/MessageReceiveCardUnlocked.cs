/*
 * Reply after unlocking a card: level values plus resource and card changes, with both
 * dictionaries starting empty rather than null.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveCardUnlocked
	{
		public int[] level;
		public Dictionary<string, RewardData> resources = new Dictionary<string, RewardData>();
		public Dictionary<string, RewardData> cards = new Dictionary<string, RewardData>();
	}
}
