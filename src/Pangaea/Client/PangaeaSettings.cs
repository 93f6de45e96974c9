using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// The environments the client can sign in to, and which one is current.
    /// </summary>
    public class PangaeaSettings : ScriptableObject
    {
        private const string RESOURCE_NAME = "PangaeaSettings";

        [SerializeField]
        private string currentEnvironment = "";
        [SerializeField]
        private List<PangaeaEnvironment> environments = new List<PangaeaEnvironment>();

        public string CurrentEnvironment { get { return currentEnvironment; } set { currentEnvironment = value; } }
        public IList<PangaeaEnvironment> Environments { get { return environments; } }

        /// <summary>
        /// Null when no environment has the current key.
        /// </summary>
        public PangaeaEnvironment GetCurrentEnvironment()
        {
            return environments.Find(environment => environment.Key == currentEnvironment);
        }

        public static PangaeaSettings ResourceLoadSettings()
        {
            return Resources.Load<PangaeaSettings>(RESOURCE_NAME);
        }
    }
}
