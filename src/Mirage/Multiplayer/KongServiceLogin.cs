/*
 * Shows a login panel for guest players and gives back a promise that settles once they either log
 * in through the Kongregate window or choose to stay a guest. WaitForLogin has to be called first,
 * because the button handlers resolve the promise it creates. The panel and the loading text are
 * shown in turn, never together.
 */
using Pelsara.Mirage.UI.Widgets.Popups;
using Promises;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.Multiplayer {
    public class KongServiceLogin : MonoBehaviour {

        private const string GUEST_WARNING_KEY = "MIRAGE_GUEST_LOGIN_WARNING_SHOWN";
        
        [SerializeField]
        private Button kongButton;
        [SerializeField]
        private Button guestbutton;
        [SerializeField]
        private GameObject loadingText;

        private Promise loginPromise;

        private void Awake() {
            kongButton.onClick.AddListener(OnKongLogin);
            guestbutton.onClick.AddListener(OnGuestLogin);
        }

        public void Show() {
            gameObject.SetActive(true);
            // The loading text is hidden while the panel's buttons are shown.
            loadingText.gameObject.SetActive(false);

        }

        public void Hide() {
            gameObject.SetActive(false);
            loadingText.gameObject.SetActive(true);
        }

        private void OnKongLogin() {
            Hide();
            // The close handler is subscribed before the window opens, and it removes itself when
            // it runs.
            Kongregate.KongregateManager.eventClosePanel+=ContinueLogin;
            KongregateAPI.GetAPI().Mobile.OpenKongregateWindow("registration");
        }
                
        private void ContinueLogin() {
            Kongregate.KongregateManager.eventClosePanel-=ContinueLogin;
            // User may not have logged in to kongregate
            if (!KongregateAPI.GetAPI().Services.IsGuest()) {
                loginPromise.Resolve();
            }
            else {
                // If the player is still a guest after the window closes, the panel is shown again
                // so they can choose again.
                Show();
            }
        }

        private void OnGuestLogin() {
            Hide();

            // The warning is shown only once per device, and this key is shared with
            // EditorServiceLogin.
            if (PlayerPrefs.GetInt(GUEST_WARNING_KEY, 0) == 0) {
                PlayerPrefs.SetInt(GUEST_WARNING_KEY, 1);
             
                // On the first guest login, the promise resolves only when the popup's first
                // button is pressed.
                InfoPopupConfigItem.KongregateGuestWarning.Data.OverrideButton1Callback(() => {
                    loginPromise.Resolve();
                }).Show();
            } 
            else {
                loginPromise.Resolve();
            }
        }

        public IPromise WaitForLogin() {
            // A player who is not a guest gets a promise that is already resolved, and the panel
            // stays hidden.
            if (KongregateAPI.GetAPI().Services.IsGuest()) {
                Show();
                return loginPromise = new Promise();
            }

            return Promise.Resolved();
        }
    }
}
