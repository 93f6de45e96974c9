/*
 * Persists one achievement's progress in PlayerPrefs under a key built from its platform ID. On
 * game-scene start it resolves the ID for the running platform, loads the saved JSON and falls
 * back to fresh data when nothing is stored or parsing fails. Pausing or quitting saves the data
 * and reports progress.
 */
namespace Pelsara.Mirage.GameActivities
{
	using Framework.External;

	using SceneManagement;

	using System;

	using UnityEngine;

	public class Achievement : MonoBehaviour, IOnGameSceneStart
	{
		[Serializable]
		private struct AchievementIDReference
		{
			public string bundleIdentifier;

			public string iOSAchievementID;
			public string AndroidAchievementID;
		}

		[SerializeField]
		private AchievementIDReference[] achievementIDReference;

		public string SteamAchievementID;
		public string WebGlAchievementID;

		private string saveKey;

		private AchievementData data;

		public AchievementData Data
		{
			get
			{
				// Lazily creates fresh data, so the getter returns a value even before Initialize
				// has run.
				if (this.data == null)
				{
					this.ResetData();
				}
				return this.data;
			}
		}

		public void OnGameSceneStart()
		{
			this.Initialize();
		}

		public virtual void Initialize()
		{
			this.saveKey = "Achievement_" + this.GetAchievementID();

			this.LoadData();
		}

		private void LoadData()
		{
			bool success = false;
			string jsonData = PlayerPrefs.GetString(this.saveKey, string.Empty);
			if (string.IsNullOrEmpty(jsonData) == false)
			{
				success = JsonWrapper.FromJson<AchievementData>(jsonData, ref this.data);
			}

			// Resets when parsing fails too, since the ref target may be left null or partly
			// filled.
			if (this.data == null || success == false)
			{
				this.ResetData();
			}
		}

		private void ResetData()
		{
			this.data = new AchievementData(this.GetAchievementID());
		}

		private string GetAchievementID()
		{
			// Standalone macOS and Windows use the Steam ID and WebGL its own; mobile matches the
			// running bundle identifier.
			switch (Application.platform)
			{
				case RuntimePlatform.OSXPlayer:         { return this.SteamAchievementID; }
				case RuntimePlatform.WindowsPlayer:     { return this.SteamAchievementID; }
				case RuntimePlatform.WebGLPlayer:       { return this.WebGlAchievementID; }
			}

			for (int i = 0; i < this.achievementIDReference.Length; i++)
			{
				AchievementIDReference idReference = this.achievementIDReference[i];
				if (idReference.bundleIdentifier == Application.identifier)
				{
					switch (Application.platform)
					{
						case RuntimePlatform.IPhonePlayer:    { return idReference.iOSAchievementID; }
						case RuntimePlatform.Android:         { return idReference.AndroidAchievementID; }
					}
				}
			}

			// Any other platform, or no matching bundle entry, yields empty, so the save key
			// becomes just "Achievement_".
			return string.Empty;
		}

		private void OnApplicationPause(bool isPaused)
		{
			if (isPaused)
			{
				this.Save();
			}
		}

		private void OnApplicationQuit()
		{
			this.Save();
		}

		virtual protected void Save()
		{
			string jsonData = JsonWrapper.ToJson<AchievementData>(this.data, true);
			PlayerPrefs.SetString(this.saveKey, jsonData);

			// The report result is ignored; the callback does nothing.
			this.data.ReportProgress((success) => { });
		}
	}
}
