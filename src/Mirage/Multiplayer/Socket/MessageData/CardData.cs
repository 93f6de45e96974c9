/*
 * Compact per-card match payload with abbreviated keys, and a plainer card state pairing card id
 * and template id.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class CardData
	{
		public string id;
		public string tId;
		public int lvl;
		public int mc; // mana cost
		public int str; // strength
	}

	public class CardState
	{
		public string cardId;
		public string templateId;
	}
}
