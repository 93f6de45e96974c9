/*
 * Shop item payload: level values plus resource and card reward entries keyed by string, both
 * dictionaries starting empty.
 */
using Pelsara.Framework;
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class ShopItemData
	{
		public int[] level;
		public Dictionary<string, RewardData> resources = new Dictionary<string, RewardData>();
		public Dictionary<string, RewardData> cards = new Dictionary<string, RewardData>();
	}
}
