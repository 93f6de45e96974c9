/*
 * A Unity asset, loaded from Resources by name, that holds the server environments plus keep-alive
 * and reconnect tuning. GetCurrentEnvironment picks the entry whose Key equals currentEnvironment,
 * treating an empty name as the default key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Obbetro
{
	public class ObbetroConfig : ScriptableObject
    {
        private const string RESOURCE_NAME = "ObbetroConfig";

        [Header("Environment")]
        [SerializeField]
        private string currentEnvironment = "";
        [SerializeField]
        private List<ObbetroEnvironment> environments = new List<ObbetroEnvironment>();
        public string CurrentEnvironment { get { return currentEnvironment; } set { currentEnvironment = value; } }
        public List<ObbetroEnvironment> Environments { get { return environments; } }

        [SerializeField]
        public bool AutoConnect;

        [Header("Keep-Alive")]
        [SerializeField]
        public float PingInterval = 25f;
        [SerializeField]
        public float PingTimeout = 60;

        [Header("Reconnect")]
        [SerializeField]
        public float ReconnectMinDelay = 500f;
        [SerializeField]
        public int ReconnectMaxDelay;
        [SerializeField]
        public int ReconnectMaxAttempts = 10;
        /// <summary>
        /// In milliseconds, but the socket thread waits only whole seconds of it.
        /// </summary>
        [SerializeField]
        public float ReconnectTimeout = 3000f;
        [SerializeField]
        public float DelayFactor = 2f;

        private ObbetroEnvironment cachedEnvironment;
        public ObbetroEnvironment GetCurrentEnvironment()
        {
            // Writes the default key into the field itself, not just into this lookup.
            if (currentEnvironment == "")
                currentEnvironment = ObbetroEnvironment.DEFAULT_KEY;

            for (var j = 0; j < environments.Count; ++j)
            {
                // With duplicate keys the last match wins. With no match, the previously cached
                // environment is returned, which is null if nothing has matched before.
                if (environments[j].Key == currentEnvironment)
                {
                    cachedEnvironment = environments[j];
                }
            }
            return cachedEnvironment;
        }

        /// <summary>
        /// resource loads the settings
        /// </summary>
        /// <returns>The load settings.</returns>
        public static ObbetroConfig ResourceLoadSettings()
        {
            return Resources.Load<ObbetroConfig>(RESOURCE_NAME);
        }
    }
}
