/*
 * Reply after fusing a card: level values, the fused card, and resource changes keyed by string
 * that start empty.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveCardFused
	{
		public int[] level;
		public FusedCardData card;
		public Dictionary<string, RewardData> resources = new Dictionary<string, RewardData>();
	}
}
