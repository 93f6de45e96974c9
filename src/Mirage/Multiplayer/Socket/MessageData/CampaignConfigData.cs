
/*
 * Campaign configuration made of groups and stages; each stage holds a group string, a board
 * number, a deck-override flag and separate first-time and repeat reward configs.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class CampaignConfigData
	{
		public CampaignGroupData[] groups;
		public CampaignStageData[] stages;
	}

	public class CampaignGroupData
	{
		public string id;
	}

	public class CampaignStageData
	{
		public string id;
		public string name;
		public string group;
		public int board;
		public bool overrideDeck;

		public RewardConfigData rewardsFirstTime;
		public RewardConfigData rewardsRepeat;
	}
}
