/*
 * A developer panel for choosing a server environment. Initialize fills the dropdown from the
 * environments in the client settings, and picking one updates the client's environment and then
 * runs the stored callback. A second button resets the user for the selected environment, and a
 * third opens the Kongregate window.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Utils;
using Pelsara.Pangaea.Client;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.Multiplayer {
    public class EnvironmentSelect : MonoBehaviour {

        protected ServiceReference<IPangaeaClient> pangaeaService;
        
        [SerializeField]
        private Dropdown environmentSelect;

        [SerializeField]
        private Button environmentSelectButton;

        [SerializeField]
        private Button resetUserButton;

        [SerializeField]
        private Button kongButton;

        private System.Action callback;

        private void Awake() {
            environmentSelectButton.onClick.AddListener(OnSelectEnvironment);
            resetUserButton.onClick.AddListener(OnResetUser);
            // The API instance is looked up once, when Awake runs, and its method is bound as the
            // click handler.
            kongButton.onClick.AddListener(KongregateAPI.GetAPI().Mobile.OpenKongregateWindow);
        }

        public void Initialize(System.Action callback) {
            this.callback = callback;
            // The old options are cleared first, so calling Initialize again does not add
            // duplicates.
            environmentSelect.options.Clear();
            // Each option reads as "key: description". The options are built in the same order as
            // Environments, so a dropdown index is also an Environments index.
            environmentSelect.AddOptions(pangaeaService.Reference.Settings.Environments.Select(o => string.Format("{0}: {1}", o.Key, o.Description)).ToList());
        }

        public void Show() {
            gameObject.SetActive(true);
        }

        public void Hide() {
            gameObject.SetActive(false);
        }        

        private void OnSelectEnvironment() {
            // Uses the dropdown index to find the environment key, so Initialize must already have
            // filled the options.
            pangaeaService.Reference.UpdateEnvironment(pangaeaService.Reference.Settings.Environments[environmentSelect.value].Key);
            // The environment is updated before the callback runs, so the callback already sees
            // the new environment.
            callback();
        }

        private void OnResetUser() {
            DevUtils.ResetUser(pangaeaService.Reference.Settings.Environments[environmentSelect.value]);
        }
    }
}
