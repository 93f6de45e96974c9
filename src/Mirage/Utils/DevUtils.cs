/*
 * Clears the stored login credentials for one environment. ResetUser switches the client to the
 * given environment, or re-applies the current one when passed null. It then removes the
 * credentials from the store and logs the credentials storage key of the environment that is now
 * active.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Authentication;
using UnityEngine;

namespace Pelsara.Mirage.Utils {
	public static class DevUtils {

		public static void ResetUser(PangaeaEnvironment environment=null) {
			IPangaeaClient pangaeaClient = Service<IPangaeaClient>.Instance;

			PangaeaEnvironment curEnv = environment ?? pangaeaClient.Settings.GetCurrentEnvironment();
			// The switch comes before the store is queried, because the store is read with the
			// client's settings.
			pangaeaClient.UpdateEnvironment(curEnv.Key);

			ICredentialsStore store = CredentialStoreFactory.GetStore();

			LoginCredentials loginCredentials = store.GetLoginCredentials(pangaeaClient.Settings);
			store.RemoveStoredCredentials();

			Debug.LogFormat("<color=#b000ff>{0} {1}</color>", "REMOVED USER CREDENTIALS FOR ENVIRONMENT", pangaeaClient.Settings.GetCurrentEnvironment().CredentialsStorageKey);
		}
	}
}
