/*
 * Analytics service called at matchmaking, gameplay, tutorial, reward, economy, ad, loading and
 * navigation points, plus the AnalyticsDataKey ids.
 */
using Promises;

namespace Pelsara.Mirage.Analytics
{
	/// <summary>
	/// Explicit bases group the keys into families, and each family counts up from its base. For
	/// example, GoldBalance 111 runs to GoldSpent 114 and GemsBalance restarts at 121.
	/// TutorialCompleted 311 is followed by UserTrophies 312 through UserLevel 316, and
	/// TimeLoadingStarted starts a new group at 511.
	/// </summary>
	public enum AnalyticsDataKey
	{
		GoldBalance = 111,
		GoldBought,
		GoldEarned,
		GoldSpent,
		GemsBalance = 121,
		GemsBought,
		GemsEarned,
		GemsSpent,
		WildcardBalance = 131,
		WildcardBought,
		WildcardEarned,
		WildcardSpent,
		RankedPlayed = 211,
		RankedWon,
		CasualPlayed = 221,
		CasualWon,
		CampaignPlayed = 231,
		CampaignWon,
		TutorialCompleted = 311,
		UserTrophies,
		UserRank,
		Username,
		UserId,
		UserLevel,
		TimeMatchmakingStarted = 411,
		TimeMatchStarted,
		GameTurns,
		UserTrophiesGained,
		TimeLoadingStarted = 511
	}

	public interface IAnalyticsService
	{
		void StartMatchmaking();

		void CancelMatchmaking();

		/// <summary>
		/// global:: starts the type lookup at the root namespace rather than relative to this one.
		/// </summary>
		void GameplayStarts(global::Pelsara.Mirage.Client.MatchState matchState);

		void GameplayEnds(global::Pelsara.Mirage.Multiplayer.MatchEndData matchEndData, global::Pelsara.Mirage.Client.MatchState matchState);

		void TutorialStepEnds(string type, string description, int step, bool isFinal);

		void MatchRewardGained(global::Pelsara.Mirage.Multiplayer.UserDataUpdate userDataUpdate);

		void EconomyTransaction(string type, string summary, string context, global::Pelsara.Mirage.Multiplayer.UserDataUpdate userDataUpdate);

		void AdStart(IPromise promise, string type, string context, string reward);

		void LoadingEnds(string type);

		void NavigationAction(string window, string panel, string origin, string result = "");
	}
}
