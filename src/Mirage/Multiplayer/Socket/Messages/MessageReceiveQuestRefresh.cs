/*
 * Plain data for a received quest refresh: an array of quest integers.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages {
	public class MessageReceiveQuestRefresh {
		public int[] quests;
	}
}
