/*
 * Per-player state used by the older match snapshot: identity, cards as id pairs, current and
 * maximum mana, rank, trophies and kingdom.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class PlayerState
	{
		public string uid;
		public string displayName;

		public List<CardState> cards;

		public int currentMana;
		public int maxMana;

		public int rank;
		public int trophies;
		public int kingdom;
	}
	
}
