/*
 * Plain data for a deck: its id, name, kingdom number and cards.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
	public class DeckData {
		public string deckId;
		public string name;
		public int kingdom;
		public List<string> cards;
	}
}
