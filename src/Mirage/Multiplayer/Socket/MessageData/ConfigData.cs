/*
 * Root configuration carried in the startup message, gathering cards, ranks, league brackets,
 * levels, chests, general settings, shop, discounts, campaign, events, quests and localization.
 * Only events starts as an empty dictionary; every other member stays null unless the payload
 * fills it.
 */
using System;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	[Serializable]
	public class ConfigData
	{
		public CardConfigData cards;
		public List<RankConfigData> ranks;
		public LeagueRewardData[] brackets;
		public LevelConfigData[] levels;
		public List<ChestConfigData> chests;
		public Dictionary<string, string> general;
		public ShopConfigData shop;
		public Dictionary<string, DiscountsConfigData> discounts;
		public CampaignConfigData campaign;
		public Dictionary<string, EventData> events = new Dictionary<string, EventData>();
		public Dictionary<string, QuestConfigData> quests;
		public Dictionary<string, LocalizationData> localization;
	}
}
