/*
 * Keeps the local player profile up to date. When the service is registered, it subscribes to a
 * set of multiplayer listeners. Initialize then fills in the profile from the startup data and
 * builds the level table. After that, reward, store, card-fusion, player-info and match-end
 * messages refresh the player's level, and match results also adjust trophies, bonus trophies and
 * rank. UpdateLevelData reads the level table, so Initialize must run before any listener sends a
 * level update.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Shop;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer {
	public class UserDataService : IOnRegister {
		
		private UserData userData = new UserData();
		private LevelConfig levelConfig;
		public UserData UserData => userData;
		public LevelConfig LevelConfig => levelConfig;

		void IOnRegister.OnRegister()
		{
			// Every listener it asks for here must already be registered with the multiplayer
			// service.
			var multiplayerService = Service<MultiplayerService>.Instance;
			// Listen to the match reward
			multiplayerService.GetListener<MatchRewardListener>().AddCallback(OnMatchReward);         
			multiplayerService.GetListener<ReceiveShopItemListener>().AddCallback(OnRewardsGained);
			multiplayerService.GetListener<ReceiveCardItemListener>().AddCallback(OnRewardsGained); 
			multiplayerService.GetListener<ReceiveStoreItemListener>().AddCallback(OnStoreItem); 
			multiplayerService.GetListener<QuestRewardListener>().AddCallback(OnRewardsGained); 
			multiplayerService.GetListener<ReceiveAdRewardListener>().AddCallback(OnRewardsGained); 
			multiplayerService.GetListener<ReceiveKongLoginRewardListener>().AddCallback(OnRewardsGained); 
			multiplayerService.GetListener<ReceivePlayerGameInfoListener>().AddCallback(OnPlayerGameInfoReceived); 
			multiplayerService.GetListener<CardUnlockedListener>().AddCallback(OnRewardsGained); 
			multiplayerService.GetListener<CardFusedListener>().AddCallback(OnCardFused); 
			multiplayerService.GetListener<ReceiveRewardListener>().AddCallback(OnRewardsGained); 
			multiplayerService.GetListener<ReceiveCardsListener>().AddCallback(OnRewardsGained); 
		}

		public void Initialize(ServerStartupData startupData) {
                        
			levelConfig = new LevelConfig(startupData.Levels);
		
			string username;
			if (KongregateAPI.GetAPI().Services.IsGuest()) {
				var uid = startupData.UserProfileData.Uid;
				// A guest's name is "player-" followed by the last four characters of the uid. For
				// example, uid "u1234567" gives "player-4567". A uid shorter than four characters
				// makes Substring throw.
				username = "player-" + uid.Substring(uid.Length - 4, 4);
			}
			else {
				username = KongregateAPI.GetAPI().Services.GetUsername();
			}
			
			userData.UpdateUserName(username);
			userData.UpdateUserID(startupData.UserProfileData.Uid);
			userData.UpdateTrophyCount(startupData.UserProfileData.Trophies);
			userData.UpdateBonusTrophies(startupData.UserProfileData.BonusStars);
			userData.UpdateRank(startupData.UserProfileData.Rank);
			userData.UpdateHighestRank(startupData.UserProfileData.HighestRank);
			// The player's level number is converted to a level entry through the config built
			// above.
			userData.UpdateLevel(levelConfig.GetLevel(startupData.UserProfileData.Level),  startupData.UserProfileData.BaseHP, startupData.UserProfileData.Experience);
		}		
	
		private void OnPlayerGameInfoReceived(PlayerGameInfoData data) {
			// Each gift's rewards go through the same path as any other reward message.
			foreach (var giftData in data.Gifts) {
				OnRewardsGained(giftData.Rewards);
			}
		}

		private void OnStoreItem(ReceiveStoreItemData storeItemData){
			// Only the level part of the store update is used.
			UpdateLevelData(storeItemData.userDataUpdate.UserLevel);
		}

		private void OnCardFused(CardDataUpdate cardDataUpdate, UserDataUpdate userDataUpdate) {
			// The card update is ignored here; only the player's level is refreshed.
			UpdateLevelData(userDataUpdate.UserLevel);
		}

		private void OnRewardsGained(UserDataUpdate userDataUpdate) {
			UpdateLevelData(userDataUpdate.UserLevel);
		}

		private void OnMatchReward(MatchEndData matchEndData)
		{
			UpdateLevelData(matchEndData.UserDataUpdate.UserLevel);

			// For "aggregating" sequential mode, the server sends 1 trophy for each individual
			// match, in addition with the star reward. When displaying the icon in the match result
			// screen the client then needs to aggregate all trophies into a single star icon.
			// i.e. instead of a sequence of (+1, +1, +1, + 3) trophies, it needs to show (+ 6) trophies.
			var starChange = matchEndData.UserDataUpdate.TrophyChange;
			// One trophy is taken off, with a floor of 0. For example, with BonusTrophies 5 and a
			// TrophyChange of 3, starChange is 2 and the bonus becomes 3. A change of 0 or 1
			// leaves the bonus as it was.
			starChange = Mathf.Max(0, starChange - 1);
			userData.UpdateBonusTrophies(userData.BonusTrophies - starChange);
			userData.UpdateTrophyCount(matchEndData.UserDataUpdate.NewTrophyCount);

			// The rank is worked out again from the new trophy count through the ranking service,
			// not taken from the message.
			userData.UpdateRank(Service<Ranking.IRankingService>.Instance.GetRankForTrophyCount(
				matchEndData.UserDataUpdate.NewTrophyCount));
		}

		private void UpdateLevelData(Socket.MessageData.UserLevelData data){
			// Messages that carry no level data leave the profile unchanged.
			if(data == null) {
				return;
			}
			
			userData.UpdateLevel(levelConfig.GetLevel(data.level),data.baseHP, data.experience);
		}
	}
}
