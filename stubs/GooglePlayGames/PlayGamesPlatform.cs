// Stands in for Google Play Games: signs in the player's --user (none: the sign-in fails) and logs the screens and progress it is asked to show.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Signs in only when a user name is set, answers each achievement load with none and each
    /// progress report with the sign-in state, and only logs the screens it is asked to show.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly PlayGamesUser user = new PlayGamesUser();

        static PlayGamesPlatform()
        {
            PlayerLoop.OnReset += () => instance = null;
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        /// <summary>
        /// Makes this the platform behind Social.
        /// </summary>
        public static void Activate()
        {
            Social.Active = Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public bool IsAuthenticated()
        {
            return user.Authenticated;
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("[Google Play Games] shows the leaderboard");
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[Google Play Games] shows the achievements");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("[Google Play Games] achievement " + achievementID + " at " + progress + "%");
            callback(IsAuthenticated());
        }

        private class PlayGamesUser : ILocalUser
        {
            public bool Authenticated;

            public string id { get { return Authenticated ? HostOptions.User : ""; } }

            public void Authenticate(Action<bool, string> callback)
            {
                Authenticated = !string.IsNullOrEmpty(HostOptions.User);
                callback(Authenticated, Authenticated ? "" : "no Google account signed in");
            }
        }
    }
}
