
/*
 * Trophy change from a reward: the previous count, the difference and the current count.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class TrophyRewardData
	{
		public int previous;
		public int dif;
		public int current;
	}
}
