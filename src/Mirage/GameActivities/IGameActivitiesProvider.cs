/*
 * Contract for an external game-activities service: login state, leaderboard and achievement
 * screens, and achievement progress reporting, with the actions returning promises.
 */
using Pelsara.Pangaea.Client.Authentication;
using Promises;
namespace Pelsara.Mirage.GameActivities
{
    public interface IGameActivitiesProvider
    {
        string LeaderboardID { get; }
        bool IsLoggedIn { get; }
        bool IsAuthenticating { get; }

        IPromise Login();
        IPromise ShowLeaderboard();
        IPromise ShowAchievements();
        IPromise<bool> ReportAchievementProgress(string achievementID, float progress);
        string GetServiceId();
        string GetUserId();
        /// <summary>
        /// Returns a service access token for the given login credentials.
        /// </summary>
        string GetServiceAccessToken(LoginCredentials loginCredentials);
    }
}
