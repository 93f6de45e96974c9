/*
 * Plays rewarded video ads through Unity Ads and reports each outcome as a promise.
 * ShowRewardedVideo first asks IsAvailable, rejecting at once with the reason it gives; otherwise
 * it starts the ad, and the ad's result callback resolves or rejects the promise. Every rejection
 * passes through Failure, which records the reason's name in LastFeedback before wrapping it in an
 * exception. Initialize clears LastFeedback, and the placement None maps to a default placement
 * id.
 */
using System;
using Promises;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Pelsara.Mirage.Ads.RewardVideo
{
    /// <summary>
    /// Rewarded videos through Unity Ads, on mobile platforms only: a video plays when its
    /// placement is ready, and the promise resolves when it was watched to the end; a skipped or
    /// failed video, or one that cannot play, rejects with the reason, kept as LastFeedback.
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
            // The checks run in order and only the first that fails is reported, so off mobile the
            // reason is NotOnMobilePlatform even when no ad is ready.
            if (!Application.isMobilePlatform)
            {
                feedback = AdUnavailabilityReason.NotOnMobilePlatform;
            }
            else if (Advertisement.isShowing)
            {
                feedback = AdUnavailabilityReason.AlreadyDisplayingRewardedVideo;
            }
            else if (!Advertisement.IsReady(PlacementId(placement)))
            {
                feedback = AdUnavailabilityReason.NotAvailable;
            }
            else
            {
                feedback = AdUnavailabilityReason.None;
            }

            return feedback == AdUnavailabilityReason.None;
        }

        public IPromise ShowRewardedVideo()
        {
            return ShowRewardedVideo(RewardedVideoAdPlacement.None);
        }

        public IPromise ShowRewardedVideo(RewardedVideoAdPlacement placement)
        {
            AdUnavailabilityReason feedback;
            if (!IsAvailable(placement, out feedback))
            {
                return Rejected(feedback);
            }

            Promise promise = new Promise();
            Advertisement.Show(PlacementId(placement), new ShowOptions
            {
                resultCallback = result =>
                {
                    if (result == ShowResult.Finished)
                    {
                        // A finished ad replaces any earlier reason with the name of None, so
                        // LastFeedback shows success.
                        LastFeedback = AdUnavailabilityReason.None.ToString();
                        promise.Resolve();
                    }
                    else
                    {
                        // Skipped becomes RewardedVideoClosedBeforeFinish; any other result that
                        // is not Finished becomes RewadedVideoShowFailed.
                        promise.Reject(Failure(result == ShowResult.Skipped ? AdUnavailabilityReason.RewardedVideoClosedBeforeFinish : AdUnavailabilityReason.RewadedVideoShowFailed));
                    }
                }
            });
            // The started event fires once Show has been called, whether or not the ad later
            // finishes.
            if (OnRewardedVideoStarted != null)
            {
                OnRewardedVideoStarted();
            }

            return promise;
        }

        private static string PlacementId(RewardedVideoAdPlacement placement)
        {
            // None uses the id "rewardedVideo"; any other placement uses its enum name as the id.
            return placement == RewardedVideoAdPlacement.None ? "rewardedVideo" : placement.ToString();
        }

        private IPromise Rejected(AdUnavailabilityReason feedback)
        {
            return Promise.Rejected(Failure(feedback));
        }

        private Exception Failure(AdUnavailabilityReason feedback)
        {
            LastFeedback = feedback.ToString();
            return new Exception(LastFeedback);
        }
    }
}
