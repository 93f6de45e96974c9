
/*
 * One collection entry: a card id with its level and experience.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
	public class CollectionData {
		public string cardId;
		public int level;
		public int exp;
	}
}
