/*
 * Player payloads: an older one with a string-to-int deck dictionary, and a newer match one with
 * profile, mana, turn flags and cards.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class OldPlayerData
	{
		public Dictionary<string, int> deck;
		public int kingdom;
		public int rank;
		public int trophies;
	}

	public class PlayerData
	{
		public string uid;
		public string displayName;
		public int rank;
		public int trophies;
		public int kingdom;

		public int maxMana;
		public int currentMana;

		public bool isCpu;
		public bool isActive;
		public bool isStarting;
		public List<CardData> cards;
	}
	
}
