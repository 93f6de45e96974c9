/*
 * Google Play Games version of the game activities provider, covering login, leaderboard and
 * achievement UIs, and progress reports. A PlayerPrefs flag stores the last login outcome: 0 makes
 * later silent logins resolve without trying to authenticate, until a UI button forces a login.
 * Every report waits on the shared login promise, so Login has to be called first. After a UI is
 * shown, the flag is refreshed from the real auth state once the app is unpaused.
 */
using System;
using Promises;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Pangaea.Client.Authentication;
using Scripts.Utilities;

namespace Pelsara.Mirage.GameActivities
{
	using Debug = UnityEngine.Debug;

	public class AndroidGameActivitiesProvider : IGameActivitiesProvider
	{
		/// <summary>
		/// Shared by every caller. It resolves after any authentication attempt, successful or not,
		/// so resolution does not mean logged in.
		/// </summary>
		private Promise loginPromise;

		/// <summary>
		/// Set by the UI buttons so a stored flag of 0 does not skip authentication.
		/// </summary>
		private bool forceLogin;

		public bool IsLoggedIn
		{
			get { return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated(); }
		}

		public bool IsAuthenticating
		{
			get { return loginPromise.CurState == PromiseState.Pending; }
		}

		/// <summary>
		/// Marks that a UI was opened, so AuthenticatedCheck acts only after that.
		/// </summary>
		private bool showingGpgGui;

		public AndroidGameActivitiesProvider()
		{
			// Plugin debug logging follows the build type; activation makes the plugin the active
			// social platform.
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
			PlayGamesPlatform.Activate();
		}

		public void LoadAchievements(Action<IAchievement[]> onAchievementsLoaded)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.LoadAchievements(onAchievementsLoaded);
		}

		public string LeaderboardID { get { return string.Empty; } }

		public IPromise Login()
		{
			// Reuses the current promise while logged in or while a login is pending. The null
			// check comes first, because IsAuthenticating reads the promise.
			if (this.loginPromise != null && (this.IsLoggedIn || IsAuthenticating)) { return this.loginPromise; }

			this.loginPromise = new Promise();

			// A missing key reads as -1 and so still authenticates; only a stored 0 skips, and
			// then the promise resolves at once.
			if(!forceLogin && PlayerPrefs.GetInt ("STORMBOUND_GGP_LOGIN", -1) == 0) 
			{
				this.loginPromise.Resolve();
				return this.loginPromise;
			}

			GooglePlayGames.PlayGamesPlatform.Instance.localUser.Authenticate(this.OnAuthentication);

			// Cleared once authentication has started, so the next silent login honours the stored
			// flag again.
			this.forceLogin = false;

			return this.loginPromise;
		}

		private void OnAuthentication(bool valid, string message)
		{		
			// Stores the result before resolving, so the next Login call already sees it.
			PlayerPrefs.SetInt ("STORMBOUND_GGP_LOGIN", valid ? 1 : 0);
			PlayerPrefs.Save ();

			if(!valid) { Debug.LogWarning("NOT LOGGED INTO GOOGLE PLAY! Cause: " + message); }

			if(this.loginPromise.CurState != PromiseState.Pending)
			{
				Debug.LogError("LoginPromise was already resolved!");
				return;
			}

			// Resolves whether or not authentication worked; callers must check IsLoggedIn.
			this.loginPromise.Resolve();
		}

		public IPromise ShowLeaderboard()
		{
			this.forceLogin = true;
			// AuthenticatedCheck is registered before the UI opens and runs once the app is
			// unpaused.
			Routine.WaitForApplicationUnpaused(this.AuthenticatedCheck);

			return this.Login().Then(() => { this.showingGpgGui = true; }).Then(() => GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI());
		}

		public IPromise ShowAchievements()
		{
			this.forceLogin = true;
			Routine.WaitForApplicationUnpaused(this.AuthenticatedCheck);

			return this.Login().Then(() => { this.showingGpgGui = true; }).Then(() => GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI());
		}

		private void AuthenticatedCheck()
		{
			if(!this.showingGpgGui) { return; }
			this.showingGpgGui = false;

			// Records the auth state after the UI, so a sign-out there sets the flag to 0.
			PlayerPrefs.SetInt ("STORMBOUND_GGP_LOGIN", GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() ? 1 : 0);
			PlayerPrefs.Save ();
		}

		public IPromise<bool> ReportAchievementProgress(string achievementID, float progress)
		{
			if(string.IsNullOrEmpty(achievementID))
			{
				return Promise<bool>.Rejected (new Exception("AchievementID can't be null!"));
			}

			// Rejects until Login has created the promise; later calls wait for it.
			if(this.loginPromise == null)
			{
				return Promise<bool>.Rejected (new Exception("GPGS not yet initialized"));
			}

			return this.loginPromise.Then(() => 
			{
				var promise = new Promise<bool>();

				// Scales the fraction to a rounded percent: 0.456 becomes 45.6 and then 46.
				progress = Mathf.RoundToInt(progress * 100);

				GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, (bool successfull) => 
				{ 
			        promise.Resolve(successfull); 
			    });

				return promise;
			});
		}

		public string GetUserId()
		{
			return Social.localUser.id;
		}

		string IGameActivitiesProvider.GetServiceId()
		{
			return "android";
		}

		public string GetServiceAccessToken(LoginCredentials loginCredentials)
		{
			// Hash over userId, service user id and password joined with no separator.
			return HashUtil.GetSha1HashData(loginCredentials.userId + loginCredentials.service.serviceUserId + loginCredentials.password);
		}
	}
}
