/*
 * Rewarded video ad manager. It reports whether an ad is available for a placement, optionally
 * with an AdUnavailabilityReason through an out parameter, and shows a video as an IPromise.
 */
using Promises;
using System;

namespace Pelsara.Mirage.Ads.RewardVideo
{
	public enum AdUnavailabilityReason
	{
		None,
		RewardedVideoClosedBeforeFinish,
		RewadedVideoShowFailed,
		AlreadyDisplayingRewardedVideo,
		PlacementCapped,
		NotAvailable,
		NoInternet,
		NotOnMobilePlatform
	}

	public interface IRewardedVideoManager
	{
		string LastFeedback
		{
			get;
		}

		void Initialize();

		event Action OnRewardedVideoStarted;

		/// <summary>
		/// The placement defaults to None, which is set to -1 so that the named placements number
		/// from 0 (PackUpgrade 0, CoinBoost 1, QuestRefresh 2).
		/// </summary>
		bool IsAvailable(RewardedVideoAdPlacement placement = RewardedVideoAdPlacement.None);

		bool IsAvailable(RewardedVideoAdPlacement placement, out AdUnavailabilityReason feedback);

		IPromise ShowRewardedVideo();

		IPromise ShowRewardedVideo(RewardedVideoAdPlacement placement);
	}

	public enum RewardedVideoAdPlacement
	{
		None = -1,
		PackUpgrade,
		CoinBoost,
		QuestRefresh
	}
}
