// Stands in for Unity Ads (rewarded videos): a pretend video that plays for a second, then reports finished, skipped or failed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>
    /// Every placement is ready while <see cref="Available"/> is set (a test's switch; default
    /// true). A shown video logs its placement, plays for <see cref="VideoSeconds"/> of game time
    /// and reports <see cref="NextResult"/> (a test's switch; default Finished).
    /// </summary>
    public static class Advertisement
    {
        private static readonly List<KeyValuePair<float, Action>> playing = new List<KeyValuePair<float, Action>>();

        public static bool Available = true;
        public static ShowResult NextResult = ShowResult.Finished;
        public static float VideoSeconds = 1f;

        static Advertisement()
        {
            PlayerLoop.AfterUpdate += () =>
            {
                foreach (var video in playing.ToArray())
                {
                    if (video.Key <= Time.unscaledTime)
                    {
                        playing.Remove(video);
                        video.Value();
                    }
                }
            };
            PlayerLoop.OnReset += () =>
            {
                playing.Clear();
                Available = true;
                NextResult = ShowResult.Finished;
                VideoSeconds = 1f;
            };
        }

        public static bool isShowing
        {
            get { return playing.Count > 0; }
        }

        public static bool IsReady(string placementId)
        {
            return Available && !isShowing;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Ads] Playing rewarded video " + placementId);
            ShowResult result = IsReady(placementId) ? NextResult : ShowResult.Failed;
            playing.Add(new KeyValuePair<float, Action>(Time.unscaledTime + VideoSeconds, () =>
            {
                Debug.Log("[Ads] Video " + placementId + ": " + result);
                showOptions?.resultCallback?.Invoke(result);
            }));
        }
    }
}
