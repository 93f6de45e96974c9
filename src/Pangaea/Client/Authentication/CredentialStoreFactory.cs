using UnityEngine;

namespace Pelsara.Pangaea.Client.Authentication
{
    public static class CredentialStoreFactory
    {
        private static ICredentialsStore store;

        /// <summary>
        /// One store for the whole run, so its flags outlive each call.
        /// </summary>
        public static ICredentialsStore GetStore()
        {
            if (store == null)
            {
                store = new PlayerPrefsCredentialsStore();
            }
            return store;
        }

        /// <summary>
        /// Each run of the player starts with a new store, as a fresh Unity player does.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetOnLoad()
        {
            store = null;
        }
    }
}
