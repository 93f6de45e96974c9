using System;
using UnityEngine;

namespace Pelsara.Pangaea.Client.Authentication
{
    /// <summary>
    /// Keeps one set of login credentials per environment in PlayerPrefs, under the environment's
    /// CredentialsStorageKey, and generates it the first time it is asked for. IsNewlyGenerated
    /// tells of the last call, WasNewlyGenerated of any call in this run.
    /// </summary>
    public class PlayerPrefsCredentialsStore : ICredentialsStore
    {
        private string storageKey;

        public bool IsNewlyGenerated { get; private set; }
        public bool WasNewlyGenerated { get; private set; }

        public LoginCredentials GetLoginCredentials(PangaeaSettings settings)
        {
            storageKey = settings.GetCurrentEnvironment().CredentialsStorageKey;
            IsNewlyGenerated = !PlayerPrefs.HasKey(storageKey);
            if (IsNewlyGenerated)
            {
                WasNewlyGenerated = true;
                StoreLoginCredentials(new LoginCredentials
                {
                    userId = Guid.NewGuid().ToString("N"),
                    password = Guid.NewGuid().ToString("N"),
                    udid = SystemInfo.deviceUniqueIdentifier,
                    gameId = Application.identifier
                });
            }
            return JsonUtility.FromJson<LoginCredentials>(PlayerPrefs.GetString(storageKey));
        }

        /// <summary>
        /// Writes under the key of the environment last read; false before any read.
        /// </summary>
        public bool StoreLoginCredentials(LoginCredentials credentials)
        {
            if (storageKey == null)
            {
                return false;
            }
            PlayerPrefs.SetString(storageKey, JsonUtility.ToJson(credentials));
            PlayerPrefs.Save();
            return true;
        }

        public void RemoveStoredCredentials()
        {
            if (storageKey != null)
            {
                PlayerPrefs.DeleteKey(storageKey);
                PlayerPrefs.Save();
            }
        }
    }
}
