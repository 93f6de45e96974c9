/*
 * Holds a set of configuration and user values as plain read/write properties, each a direct
 * wrapper over one private field with no validation, defaults or copying. There is no constructor,
 * so every member is null until a caller assigns it, and getters hand back the very collection and
 * array instances that were set, so changes through a returned reference are seen by every holder
 * of this object.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Network;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
    public class ServerStartupData
    {
        /// <summary>
        /// Only stored here; nothing in this class computes or compares the hash.
        /// </summary>
        private string configHash; public string ConfigHash { get { return configHash; } set { configHash = value; } }
        
        private MaintenanceWindow maintenanceWindow; public MaintenanceWindow MaintenanceWindow { get { return maintenanceWindow; } set { maintenanceWindow = value; } }
        /// <summary>
        /// Both rank dictionaries are keyed by int, and nothing here checks that their key sets
        /// match, so a key present in one may be missing from the other.
        /// </summary>
        private Dictionary<int, int> ranksConfig; public Dictionary<int, int> RanksConfig { get { return ranksConfig; } set { ranksConfig = value; } }
        private Dictionary<int, RewardCollection> rankRewards; public Dictionary<int, RewardCollection> RankRewards { get { return rankRewards; } set { rankRewards = value; } }
        /// <summary>
        /// Arrays are returned as stored, so writing into an element changes this object's data
        /// too.
        /// </summary>
        private LevelConfigData[] levels; public LevelConfigData[] Levels { get { return levels; } set { levels = value; } }
        /// <summary>
        /// LeagueRewards reads and writes the seasonRewards field, so the property and its field go
        /// by different names.
        /// </summary>
        private LeagueRewardData[] seasonRewards; public LeagueRewardData[] LeagueRewards { get { return seasonRewards; } set { seasonRewards = value; } }
        private Dictionary<string, string> generalConfig; public Dictionary<string, string> GeneralConfig { get { return generalConfig; } set { generalConfig = value; } }
        private Dictionary<string, LocalizationData> localization; public Dictionary<string, LocalizationData> Localization { get { return localization; } set { localization = value; } }
        /// <summary>
        /// Reference-typed collections like this list are null until assigned, so readers need a
        /// null check before iterating.
        /// </summary>
        private List<CardTemplate> cardTemplates; public List<CardTemplate> CardTemplates { get { return cardTemplates; } set { cardTemplates = value; } }
        private CampaignConfigData campaignConfig; public CampaignConfigData CampaignConfig { get { return campaignConfig; } set { campaignConfig = value; } }
        private Dictionary<string, QuestConfigData> questConfig; public Dictionary<string, QuestConfigData> QuestConfig { get { return questConfig; } set { questConfig = value; } }
        private Dictionary<string, IProduct> shopConfig; public Dictionary<string, IProduct> ShopConfig { get { return shopConfig; } set { shopConfig = value; } }
        private TimerConfigData timerConfig; public TimerConfigData TimerConfig { get { return timerConfig; } set { timerConfig = value; } }
        private List<CollectionCard> userCollection; public List<CollectionCard> UserCollection { get { return userCollection; } set { userCollection = value; } }
        private List<DeckTemplate> userDecks; public List<DeckTemplate> UserDecks { get { return userDecks; } set { userDecks = value; } }
        private List<Resource> userResources; public List<Resource> UserResources { get { return userResources; } set { userResources = value; } }
        private UserProfileData userProfileData; public UserProfileData UserProfileData { get { return userProfileData; } set { userProfileData = value; } }
        private Dictionary<string, int> userCampaign; public Dictionary<string, int> UserCampaign { get { return userCampaign; } set { userCampaign = value; } }
        /// <summary>
        /// Null when unset; this class treats null and empty the same way, storing either as given.
        /// </summary>
        private string activeMatchId; public string ActiveMatchID { get { return activeMatchId; } set { activeMatchId = value; } }
        private UserQuestProgress userQuestProgress; public UserQuestProgress UserQuestProgress { get { return userQuestProgress; } set { userQuestProgress = value; } }
        private string serverVersion; public string ServerVersion { get { return serverVersion; } set { serverVersion = value; } }
        /// <summary>
        /// Like every other member, this is only stored and returned and is never read inside this
        /// class.
        /// </summary>
        private Dictionary<string, EventData> eventConfig; public Dictionary<string, EventData> EventConfig { get { return eventConfig; } set { eventConfig = value; } }


    }
}
