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
    }
}
