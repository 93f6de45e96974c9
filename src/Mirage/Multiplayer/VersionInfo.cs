/*
 * Shows the build's version number and the current server environment in a text label, set once
 * when the object wakes.
 */
using Pelsara.Framework.BuildAutomation;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pangaea.Client;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer {
    public class VersionInfo : MonoBehaviour {

        [SerializeField]
        private TextMeshProUGUI version;

        [SerializeField]
        private BuildServerConfigScriptableObject buildserverConfig;

        protected ServiceReference<IPangaeaClient> pangeaService;

        private void Awake() {
            // For example, bundle version "1.4", build 87 and environment "staging" give "v1.4.87:
            // STAGING".
            version.text = string.Format("v{0}.{1}: {2}", buildserverConfig.bundleVersion, buildserverConfig.buildNumber, pangeaService.Reference.Settings.CurrentEnvironment.ToUpper());
        }
    }
}
