/*
 * Builds analytics events for matchmaking, matches, tutorials, rewards, ads, loading and
 * navigation, and leaves how an event is sent to the subclass through AddEvent. Timestamps and
 * counters are kept in DataStorage keyed by AnalyticsDataKey, so calls must come in order:
 * StartMatchmaking before CancelMatchmaking or a ranked GameplayStarts, and GameplayStarts before
 * GameplayEnds. GetCommonProperties reads those stored counters each time it is called, so a
 * snapshot reflects every increment made by earlier calls. DeckStatistics turns a deck's card ids
 * into the summary strings and averages used by play_ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Promises;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Configs.Decks;

namespace Pelsara.Mirage.Analytics
{
  /// <summary>
  /// Subclasses only supply AddEvent; every public event method here builds its field dictionary
  /// the same way and hands it to that single sink.
  /// </summary>
  public abstract class AnalyticsServiceBase : IAnalyticsService, Pelsara.Framework.Core.ServiceLocator.IOnRegister
  {
    /// <summary>
    /// Receives the event name and its finished field dictionary; each event method calls it last.
    /// </summary>
    protected abstract void AddEvent(string eventType, Dictionary<string, object> fields);

    /// <summary>
    /// Builds a fresh dictionary on every call, so device data, currency totals, match counts,
    /// level, trophies, rank and identity are read at call time rather than cached.
    /// </summary>
    protected Dictionary<string, object> GetCommonProperties()
    {
      // Tutorial completion comes from the campaign service instead of DataStorage, so it follows
      // campaign progress directly.
      bool tutorialComplete = ServiceLocator.Service<CampaignService>.Instance.TutorialCampaignFinished();

      var commonFields = new Dictionary<string, object>
      {
        { "deviceModel", SystemInfo.deviceModel },
        { "deviceType", SystemInfo.deviceType },
        { "deviceName", SystemInfo.deviceName },
        { "os", SystemInfo.operatingSystem },

        { "hard_currency_balance", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GemsBalance) },
        { "hard_currency_bought", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GemsBought) },
        { "hard_currency_earned", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GemsEarned) },
        { "hard_currency_spent", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GemsSpent) },
        { "soft_currency_balance", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GoldBalance) },
        { "soft_currency_bought", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GoldBought) },
        { "soft_currency_earned", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GoldEarned) },
        { "soft_currency_spent", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GoldSpent) },
        { "soft_currency_2_balance", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.WildcardBalance) },
        { "soft_currency_2_bought", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.WildcardBought) },
        { "soft_currency_2_earned", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.WildcardEarned) },
        { "soft_currency_2_spent", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.WildcardSpent) },
        { "num_ranked_played", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.RankedPlayed) },
        { "num_ranked_won", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.RankedWon) },
        { "num_casual_played", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.CasualPlayed) },
        { "num_casual_won", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.CasualWon) },
        { "num_campaign_played", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.CampaignPlayed) },
        { "num_campaign_won", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.CampaignWon) },
        { "player_level", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.UserLevel) },
        { "tutorial_completed", tutorialComplete },
        { "leaderboard_score", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.UserTrophies) },
        { "leaderboard_rank", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.UserRank) },

        { "game_username", DataStorage<AnalyticsDataKey>.GetData<string>(AnalyticsDataKey.Username) },
        { "pelsara_id", DataStorage<AnalyticsDataKey>.GetData<string>(AnalyticsDataKey.UserId) }
      };
      LogFields(commonFields);
      return commonFields;
    }

    protected void LogFields(Dictionary<string, object> fields)
    {
    }

    /// <summary>
    /// Empty by default; subclasses override it for one-time setup that must happen once the
    /// service is registered.
    /// </summary>
    protected virtual void Initialize()
    {
    }

    /// <summary>
    /// Explicit interface implementation, reached only through the IOnRegister interface; it
    /// forwards to the overridable Initialize.
    /// </summary>
    void Pelsara.Framework.Core.ServiceLocator.IOnRegister.OnRegister()
    {
      Initialize();
    }

    /*
     *  ANALYTICS MAPPING
     *
     */
    protected string GetProductType(StoreProduct product)
    {
      // Limited is checked first, so a limited hard-currency product still reports "Special
      // Offer"; any category other than HardCurrency that is not limited reports "Card Pack".
      if (product.Limited)
      {
        return "Special Offer";
      }
      else if (product.Category == ShopCategory.HardCurrency)
      {
        return "Rubies";
      }
      else
      {
        return "Card Pack";
      }
    }

    /*
     *  VALID EVENTS
     *
     */
    public void StartMatchmaking()
    {
      // Uses local DateTime.Now; CancelMatchmaking and a ranked GameplayStarts subtract this value
      // to get waiting time.
      DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TimeMatchmakingStarted, DateTime.Now);
    }

    public void CancelMatchmaking()
    {
      GameDataService gameData = ServiceLocator.Service<GameDataService>.Instance;
      // Here any non-Campaign game type counts as PvP, without the cpu-opponent check that
      // GameplayStarts applies to ranked games.
      bool isPvp = gameData.GameType != GameType.Campaign;
      string mode = gameData.GameType.ToString();

      // The cast truncates toward zero, so 12.7 seconds of waiting is reported as 12.
      int matchmakingTime = (int)((DateTime.Now - DataStorage<AnalyticsDataKey>.GetData<DateTime>(AnalyticsDataKey.TimeMatchmakingStarted)).TotalSeconds);

      var fields = new Dictionary<string, object>
      {
        { "mode", mode },
        { "is_pvp", isPvp },
        { "matchmaking_time_seconds", matchmakingTime }
      };
      LogFields(fields);
      AddEvent("matchmaking_cancelled", fields);
    }

    public void GameplayStarts(MatchState matchState)
    {
      // Resets the turn counter and match start time that GameplayEnds later reads for num_turns
      // and length_seconds.
      DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.GameTurns, 0);
      DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TimeMatchStarted, DateTime.Now);

      GameDataService gameData = ServiceLocator.Service<GameDataService>.Instance;
      CampaignService campaignService = ServiceLocator.Service<CampaignService>.Instance;

      AnalyticsDataKey dataKey = default(AnalyticsDataKey);

      // Chooses which played-match counter to increment; Ranked and Campaign map to their own
      // keys.
      switch(gameData.GameType) {
        case GameType.Ranked:
          dataKey = AnalyticsDataKey.RankedPlayed;
          break;
        case GameType.Campaign:
          dataKey = AnalyticsDataKey.CampaignPlayed;
          break;
        case GameType.Trials:
          break;
      }

      DataStorage<AnalyticsDataKey>.SetData(dataKey, DataStorage<AnalyticsDataKey>.GetData<int>(dataKey) + 1);

      string playID = matchState.MatchID;
      string opponentID = matchState.RemotePlayer.Id;
      string gameMode = gameData.GameType.ToString();
      string stage = "";

    Debug.LogError("THIS IS THE GAME MODE THAT IS SET: " + gameData.GameType);
      switch(gameData.GameType) {
        case GameType.Ranked:
          stage = matchState.GameBoard.BoardId;
          break;
        case GameType.Campaign:
          // Reference comparison against the first campaign group: stages in that group report
          // mode "FTUE" instead of "Campaign".
          if (campaignService.SelectedGroup == campaignService.Groups[0]) {
            gameMode = "FTUE";
          }
          stage = campaignService.SelectedStage.Id;
          break;
      }

      bool isPvp = false;
      int matchmakingTime = 0;

      // Only ranked games report a matchmaking time and can be PvP; every other type sends 0
      // seconds.
      switch(gameData.GameType) {
        case GameType.Ranked:
          matchmakingTime = (int)((DateTime.Now - DataStorage<AnalyticsDataKey>.GetData<DateTime>(AnalyticsDataKey.TimeMatchmakingStarted)).TotalSeconds);
          // is_pvp is false only when the opponent id is "cpu-" followed by the local player id.
          isPvp = opponentID != "cpu-" + matchState.LocalPlayer.Id;

          break;
        case GameType.Trials:
          break;
        default:
          matchmakingTime = 0;
          isPvp = false;
          break;
      }

      var fields = new Dictionary<string, object> {
        { "play_id", playID },
        { "mode", gameMode },
        { "stage", stage },
        { "opponent_id", opponentID },

        { "is_pvp", isPvp },
        { "matchmaking_time_seconds", matchmakingTime },

        { "opponent_leaderboard_score", matchState.RemotePlayer.Trophies },
        { "opponent_leaderboard_rank", matchState.RemotePlayer.Rank }
      };
      LogFields(fields);
      AddEvent("play_starts", fields);
    }

    /// <summary>
    /// Increments the won counter on a win, rebuilds mode, stage and PvP exactly as GameplayStarts
    /// does, then reports match length, turns, both decks and trophy and rank changes.
    /// </summary>
    public void GameplayEnds(MatchEndData matchEndData, MatchState matchState)
    {
      GameDataService gameDataService = ServiceLocator.Service<GameDataService>.Instance;
      CampaignService campaignService = ServiceLocator.Service<CampaignService>.Instance;
      IDeckManager deckManager = ServiceLocator.Service<IDeckManager>.Instance;
      ICardCollectionManager cardCollectionManager = ServiceLocator.Service<ICardCollectionManager>.Instance;
      IRankingService rankingService = ServiceLocator.Service<IRankingService>.Instance;
      UserDataService userDataService = ServiceLocator.Service<UserDataService>.Instance;

      if (matchEndData.DidWin) {
        AnalyticsDataKey dataKey = default(AnalyticsDataKey);

        switch(gameDataService.GameType) {
          case GameType.Ranked:
            dataKey = AnalyticsDataKey.RankedWon;
            break;
          case GameType.Campaign:
            dataKey = AnalyticsDataKey.CampaignWon;
            break;
          case GameType.Trials:
            break;
        }

        DataStorage<AnalyticsDataKey>.SetData(dataKey, DataStorage<AnalyticsDataKey>.GetData<int>(dataKey) + 1);
      }

      string playID = matchState.MatchID;
      string playerId = matchState.LocalPlayer.Id;
      string opponentId = matchState.RemotePlayer.Id;

      string gameMode = gameDataService.GameType.ToString();

      string stage = "";
      switch(gameDataService.GameType) {
        case GameType.Ranked:
          stage = matchState.GameBoard.BoardId;
          break;
        case GameType.Campaign:
          if (campaignService.SelectedGroup == campaignService.Groups[0]) {
            gameMode = "FTUE";
          }
          stage = campaignService.SelectedStage.Id;
          break;
      }

      bool isPvp = false;

      switch(gameDataService.GameType) {
        case GameType.Ranked:
           isPvp = opponentId != "cpu-" + matchState.LocalPlayer.Id;
          break;
        case GameType.Trials:
          break;
        default:
          isPvp = false;
          break;
      }

      // Seconds since GameplayStarts stored TimeMatchStarted, truncated by the int cast.
      int matchLength = (int)((DateTime.Now - DataStorage<AnalyticsDataKey>.GetData<DateTime>(AnalyticsDataKey.TimeMatchStarted)).TotalSeconds);

      int matchLengthTurns = DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GameTurns);
      // Both players are looked up by id in the end-of-match data, which carries their post-match
      // trophies, rank, deck and kingdom.
      PlayerData playerData = matchEndData.PlayerData.Find((PlayerData d) => d.PlayerId == playerId);
      PlayerData opponentData = matchEndData.PlayerData.Find((PlayerData d) => d.PlayerId == opponentId);

      // If either player is absent from the end data, the error is logged and no play_ends event
      // is added.
      if (playerData == null || opponentData == null) {
        UnityEngine.Debug.LogError("Error in doing the Gameplay Ends Analytics call, can't send it! " + playID + " " + playerId + " " + opponentId);
        return;
      }

      DeckStatistics deckStats = new DeckStatistics(playerData.Deck, playerData.Kingdom);
      DeckStatistics opponentDeckStats = new DeckStatistics(opponentData.Deck, opponentData.Kingdom);

      // Post-match trophies from the end data minus the pre-match value in matchState; for example
      // 1020 - 1000 gives +20.
      int trophyChange = playerData.Trophies - matchState.LocalPlayer.Trophies;
      // Subtracting trophyChange recovers the pre-match trophy count, so this is the rank before
      // the match minus the rank after; going from rank 15 to 14 gives +1.
      int rankChange = rankingService.GetRankForTrophyCount(playerData.Trophies - trophyChange) - playerData.Rank;

      int opponentTrophyChange = opponentData.Trophies - matchState.RemotePlayer.Trophies;
      int opponentRankChange = rankingService.GetRankForTrophyCount(opponentData.Trophies - opponentTrophyChange) - opponentData.Rank;

      var fields = new Dictionary<string, dynamic>
      {
        { "play_id", playID } ,
        { "mode", gameMode },
        { "stage", stage },
        { "is_pvp", isPvp },
        { "length_seconds", matchLength },
        { "pause_time_seconds", 0 },
        { "end_type", matchEndData.Reason },
        { "num_turns", matchLengthTurns },
        { "was_starting_player", matchState.StartingPlayer.Id == playerId },
        { "deck_kingdom", (int)deckStats.Kingdom },
        { "deck_composition", deckStats.DeckComposition },
        { "average_card_level", deckStats.AverageCardLevel },
        { "average_mana", deckStats.AverageManaCost },
        { "card_level_distribution", deckStats.LevelDistribution },
        { "card_rarity_distribution", deckStats.RarityDistribution },

        { "leaderboard_score_change", trophyChange },
        { "leaderboard_rank_change", rankChange },

        { "opponent_id", opponentId },
        { "opponent_deck_kingdom", (int)opponentDeckStats.Kingdom },
        { "opponent_deck_composition", opponentDeckStats.DeckComposition },
        { "opponent_average_card_level", opponentDeckStats.AverageCardLevel },
        { "opponent_average_mana", opponentDeckStats.AverageManaCost },
        { "opponent_card_level_distribution", opponentDeckStats.LevelDistribution },
        { "opponent_card_rarity_distribution", opponentDeckStats.RarityDistribution },

        { "opponent_leaderboard_score", matchState.RemotePlayer.Trophies },
        { "opponent_leaderboard_rank", matchState.RemotePlayer.Rank },
        { "opponent_leaderboard_score_change", opponentTrophyChange },
        { "opponent_leaderboard_rank_change", opponentRankChange }
      };
      LogFields(fields);
      AddEvent("play_ends", fields);
    }

    /// <summary>
    /// Forwards the caller's tutorial step data unchanged as tutorial_step_ends.
    /// </summary>
    public void TutorialStepEnds(string type, string description, int step, bool isFinal) {
      var fields = new Dictionary<string, dynamic> {
        {"tutorial_type", type},
        {"description", description},
        {"step_number", step},
        {"is_final", isFinal}
      };
      LogFields(fields);
      AddEvent("tutorial_step_ends", fields);
    }

    /// <summary>
    /// Splits a match's rewards into separate economy_transactions events: one per campaign
    /// milestone, or for ranked a win reward and a milestone reward.
    /// </summary>
    public void MatchRewardGained(UserDataUpdate userDataUpdate) {
      // An update with no rewards produces no event.
      if (userDataUpdate.Rewards.IsEmpty()) {
       return;
     }

     GameDataService gameDataService = ServiceLocator.Service<GameDataService>.Instance;
     CampaignService campaign = ServiceLocator.Service<CampaignService>.Instance;
     IRankingService rankingService = ServiceLocator.Service<IRankingService>.Instance;
     string transactionType = "-";

     string summary = "";
     string context = "";

     switch(gameDataService.GameType)
     {
       case GameType.Campaign:
         if (campaign.SelectedGroup == campaign.Groups[0]) {
           transactionType = "FTUX Milestone";
         } else {
           transactionType = "Campaign Milestone";
         }
         // Group and stage indexes joined by a dash; group 2, stage 3 gives "2-3" and context
         // "milestone-2-3".
         summary = campaign.Groups.IndexOf(campaign.SelectedGroup) + "-" + campaign.SelectedGroup.Stages.IndexOf(campaign.SelectedStage);
         context = "milestone-" + summary;
         // The argument order puts the "milestone-..." string into EconomyTransaction's summary
         // parameter and "Battle Completion" into its context.
         EconomyTransaction(transactionType, context, "Battle Completion", userDataUpdate);
       break;
       case GameType.Ranked:
         // Only the first RankedWinReward is used; its amount is reported by itself as a
         // soft-resource change.
         List<RankedWinReward> rankedReward = userDataUpdate.Rewards.OfType<RankedWinReward>().ToList();
         if (rankedReward.Count > 0) {
           UserDataUpdate userDataUpdateRankReward = new UserDataUpdate(new Dictionary<string, DataUpdate>
           {
             { "soft", new DataUpdate(0, rankedReward[0].Amount, 0, false) }
           });
           transactionType = "Ranked Reward";
           // context is still empty here, so the ranked reward's summary starts empty and carries
           // only any card list.
           EconomyTransaction(transactionType, context, "Battle Completion", userDataUpdateRankReward);
         }

          // The win amount is removed from the copy returned by Copy rather than from
          // userDataUpdate, so the milestone event reports only the remaining rewards.
          UserDataUpdate milestoneReward = userDataUpdate.Copy();

         if (rankedReward.Count > 0) {
            milestoneReward.RemoveResources("soft", rankedReward[0].Amount);
          }
         if (!milestoneReward.Rewards.IsEmpty()) {
           transactionType = "Ranked Milestone";
           // Rank is computed from the new trophy count, so the milestone context reads like
           // "milestone-12".
           summary = rankingService.GetRankForTrophyCount(userDataUpdate.NewTrophyCount).ToString();
           context = "milestone-" + summary;

           EconomyTransaction(transactionType, context, "Battle Completion", milestoneReward);
          }
        break;
      default:
        break;
      }
    }

     /// <summary>
     /// Turns a UserDataUpdate into one economy_transactions event: cards received are added to the
     /// summary and the change in each currency type is reported.
     /// </summary>
     public void EconomyTransaction(string type, string summary, string context, UserDataUpdate userDataUpdate)
    {
      IResourceService resourceService = ServiceLocator.Service<IResourceService>.Instance;

      // Null becomes an empty string so the Length checks below are safe.
      summary = string.IsNullOrEmpty(summary) ? "" : summary;

      string cardsGained = "";

      // Only cards with Received above zero are listed, as "id-count" entries joined by commas.
      userDataUpdate.ForEachCardChange((cardId, dataUpdate) => {
        if (dataUpdate.Received <= 0) {
          return;
        }
        cardsGained += cardsGained.Length > 0 ? "," : "";
        cardsGained += cardId + "-" + dataUpdate.Received;
      });

      // With summary "milestone-1-2" and cards A (2) and B (1) the result is
      // "milestone-1-2:A-2,B-1"; with an empty summary it is just "A-2,B-1".
      if (cardsGained.Length > 0) {
        summary = string.Format("{0}{1}{2}", summary, (summary.Length > 0 ? ":" : ""), cardsGained);
      }

      int gemsChange = 0;
      int goldChange = 0;
      int wildcardChange = 0;

      // Each resource is classified by the runtime type from the resource service; other types are
      // ignored, and if two resources share a type the last one assigned wins because values are
      // assigned, not added.
      userDataUpdate.ForEachResourceChange((resourceId, dataUpdate) => {
        if (resourceService.GetResource(resourceId) is Gold) {
          goldChange = dataUpdate.Diff;
        } else if (resourceService.GetResource(resourceId) is Gems) {
          gemsChange = dataUpdate.Diff;
        } else if (resourceService.GetResource(resourceId) is WildCard) {
          wildcardChange = dataUpdate.Diff;
        }
      });

      var fields = new Dictionary<string, dynamic> {
        { "type", type },
        { "resources_summary", summary },
        { "hard_currency_change", gemsChange },
        { "soft_currency_change", goldChange },
        { "soft_currency_2_change", wildcardChange },
        { "context_of_offer", context }
      };

      LogFields(fields);
      AddEvent("economy_transactions", fields);
    }

    // Context should be configured per ad placement on call. i.e. AnalyticsService.AdStart("Video", "NoThanksButtonClick", "Video")
     public void AdStart(IPromise promise, string type, string context, string reward)
    {
      var fields = new Dictionary<string, dynamic> {
        { "ad_type", type },
        { "context_of_offer", context },
        { "reward", reward}
      };

      LogFields(fields);

      AddEvent("ad_start", fields);
      // The same fields dictionary is sent again as ad_end from the promise's Done callback, so
      // ad_start and ad_end share identical fields.
      promise.Done(() => {
        AddEvent("ad_end", fields);
      });
    }

     /// <summary>
     /// Measures in milliseconds from TimeLoadingStarted, which this method only reads.
     /// </summary>
     public void LoadingEnds(string type)
    {
      int loadTimeMs = (int)((DateTime.Now - DataStorage<AnalyticsDataKey>.GetData<DateTime>(AnalyticsDataKey.TimeLoadingStarted)).TotalMilliseconds);
      var fields = new Dictionary<string, dynamic> {
        { "load_time_ms", loadTimeMs },
        { "loading_type", type }
      };
      LogFields(fields);
      AddEvent("loading_ends", fields);
    }

     /// <summary>
     /// result defaults to an empty string when the caller has no outcome to report.
     /// </summary>
     public void NavigationAction(string window, string panel, string origin, string result = "")
    {
      var fields = new Dictionary<string, dynamic> {
        { "nav_element_name", window },
        { "sub_nav_element_name", panel },
        { "origin", origin },
        { "result", result }
      };
      LogFields(fields);
      AddEvent("nav_actions", fields);
    }

    /*
      * SUPPORT METHODS
      *
      */
    protected class DeckStatistics
    {
      /// <summary>
      /// Each value is filled once by the constructor and exposed through read-only properties.
      /// </summary>
      private Kingdom kingdom;
      private string deckComposition = "";
      private float averageCardLevel;
      private float averageManaCost;
      private string levelDistribution = "";
      private string rarityDistribution = "";

      public Kingdom Kingdom
      {
          get { return this.kingdom; }
      }

      public string DeckComposition
      {
          get { return this.deckComposition; }
      }

      public float AverageCardLevel
      {
          get { return this.averageCardLevel; }
      }

      public float AverageManaCost
      {
          get { return this.averageManaCost; }
      }

      public string LevelDistribution
      {
          get { return this.levelDistribution; }
      }

      public string RarityDistribution
      {
          get { return this.rarityDistribution; }
      }

      /// <summary>
      /// Works from the deck's keys only, so each distinct card id counts once whatever count it
      /// maps to.
      /// </summary>
      public DeckStatistics(Dictionary<string, int> deck, Kingdom kingdom) {
        this.kingdom = kingdom;

        ICardCollectionManager manager = ServiceLocator.Service<ICardCollectionManager>.Instance;
        ICardConfigManager configManager = ServiceLocator.Service<ICardConfigManager>.Instance;

        // Five level buckets for levels 1 to 5 and four rarity buckets for rarity values 0 to 3; a
        // value outside those ranges throws IndexOutOfRangeException.
        int[] levelCount = new int[5];
        int[] rarityCount = new int[4];
        foreach (string cardId in deck.Keys) {

          // Level comes from the local collection and falls back to 1 when GetCard returns null;
          // mana cost and rarity come from the level-1 template.
          Client.Cards.CollectionCard card = manager.GetCard(cardId);
          CardTemplate cardTemplate = configManager.GetCardTemplate(cardId, 1);

          int cardLevel = card == null ? 1 : card.Level;

          deckComposition += deckComposition.Length > 0 ? "," : "";
          deckComposition += cardId + "-" + cardLevel;

          averageCardLevel += cardLevel;
          levelCount[cardLevel-1]++;

          averageManaCost += cardTemplate.ManaCost;

          rarityCount[(int) cardTemplate.Rarity]++;
        }

        // Sums become means here; an empty deck divides 0 by 0 and gives NaN averages.
        averageCardLevel /= deck.Count;
        averageManaCost /= deck.Count;
        // Bucket counts joined by commas, for example "2,3,0,0,1" for two level-1, three level-2
        // and one level-5 card.
        levelDistribution = string.Join(",", Array.ConvertAll(levelCount, value => value.ToString()));
        rarityDistribution = string.Join(",", Array.ConvertAll(rarityCount, value => value.ToString()));

      }
    }
  }
}
