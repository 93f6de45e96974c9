using System;
using Promises;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Pelsara.Mirage.Client;
using Pelsara.Pangaea.Client.Authentication;
using Scripts.Utilities;

namespace Pelsara.Mirage.GameActivities
{
	public class EditorGameActivitiesProvider : IGameActivitiesProvider
	{
		/// <summary>
		/// Always false, even after Login succeeds.
		/// </summary>
		public string LeaderboardID { get { return string.Empty; } }

		public bool IsLoggedIn {
			get {
				return false;
			}
		}

		public bool IsAuthenticating {
			get {
				return false;
			}
		}

		public IPromise Login()
		{
			var promise = new Promise();

			// Resolves on success; on failure it rejects with the platform's reason text.
			Social.localUser.Authenticate((bool success, string reason) => 
			{
				if (success) 
				{
					promise.Resolve();
				} 
				else 
				{
					promise.Reject(new Exception(reason));
				}
			});

			return promise;
		}

		public IPromise ShowLeaderboard()
		{
			// Opens no UI and resolves at once.
			return Promise.Resolved();
		}

		public IPromise ShowAchievements()
		{
			return Promise.Resolved();
		}

		public IPromise<bool> ReportAchievementProgress(string achievementID, float progress)
		{

			var message = "Can't report Achievement " + achievementID + " progress: " + progress +" on Editor";
			Debug.LogWarning(message);
			// Always rejects, so an AchievementData callback receives no success value here.
			return Promise<bool>.Rejected(new Exception(message));
		}

		public string GetUserId()
		{
			return Social.localUser.id;
		}

		string IGameActivitiesProvider.GetServiceId()
		{
			// Reports the same service id as the iOS provider.
			return "ios";
		}

		public string GetServiceAccessToken(LoginCredentials loginCredentials)
		{
			// Same unseparated hash input as the Android provider.
			return HashUtil.GetSha1HashData(loginCredentials.userId + loginCredentials.service.serviceUserId + loginCredentials.password);
		}

		/// <summary>
		/// Never invokes the callback, so callers waiting on it get no result.
		/// </summary>
		public void LoadAchievements(Action<IAchievement[]> onAchievementsLoaded)
		{
		
		}
	}
}
