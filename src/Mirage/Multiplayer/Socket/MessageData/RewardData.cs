
/*
 * Reward payloads. RewardData holds spent, received and current amounts; ChestRewardData holds
 * per-chest arrays; ReceivedRewardsData gathers rank, level, resource, chest, trophy and card
 * rewards.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class RewardData
	{
		public int spent;
		public int received;
		public int current;

		public bool hasAdUpgrade;
	}

	public class ChestRewardData
	{
		/// <summary>
		/// Every chest array starts at length zero, so a reward without chests can be iterated
		/// without null checks.
		/// </summary>
		public string[] visualIds = new string[0];
		public System.Collections.Generic.Dictionary<string, int>[] contents = new System.Collections.Generic.Dictionary<string, int>[0];
		public System.Collections.Generic.Dictionary<string, int>[] wildcards = new System.Collections.Generic.Dictionary<string, int>[0];

		public bool[] hasAdUpgrades = new bool[0];
	}

	public class ReceivedRewardsData
	{
		public int rankReward;
		public bool hasBonusStar;
		public bool hasFirstWin;
		public int[] level;
		/// <summary>
		/// Resource and card entries are keyed by string and start empty; chests and trophies start
		/// null.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, RewardData> resources = new System.Collections.Generic.Dictionary<string, RewardData>();
		public ChestRewardData chests;
		public TrophyRewardData trophies;

		public System.Collections.Generic.Dictionary<string, RewardData> cards = new System.Collections.Generic.Dictionary<string, RewardData>();
	}
}
