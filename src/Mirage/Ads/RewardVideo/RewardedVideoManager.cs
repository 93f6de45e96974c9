using System;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Ads.RewardVideo
{
    /// <summary>
    /// Rewarded videos of a build without an ad network: none is ever available, so no ad offer
    /// shows, and a request to show one fails with the reason.
    /// </summary>
    public class RewardedVideoManager : IRewardedVideoManager
    {
        public string LastFeedback { get; private set; }

        public event Action OnRewardedVideoStarted;

        public void Initialize()
        {
            LastFeedback = string.Empty;
        }

        public bool IsAvailable(RewardedVideoAdPlacement placement = RewardedVideoAdPlacement.None)
        {
            AdUnavailabilityReason feedback;
            return IsAvailable(placement, out feedback);
        }

        public bool IsAvailable(RewardedVideoAdPlacement placement, out AdUnavailabilityReason feedback)
        {
            feedback = Application.isMobilePlatform ? AdUnavailabilityReason.NotAvailable : AdUnavailabilityReason.NotOnMobilePlatform;
            return false;
        }

        public IPromise ShowRewardedVideo()
        {
            return ShowRewardedVideo(RewardedVideoAdPlacement.None);
        }

        public IPromise ShowRewardedVideo(RewardedVideoAdPlacement placement)
        {
            AdUnavailabilityReason feedback;
            IsAvailable(placement, out feedback);
            LastFeedback = feedback.ToString();
            return Promise.Rejected(new Exception(LastFeedback));
        }
    }
}
