/*
 * Lets a user log in to or out of the DonkeyKong service with a typed name. On show it asks
 * DonkeyKongAPI whether the current user is a guest. Guests see the input field, the login button
 * and an explanatory message; others see the logout button and a welcome line with their username.
 * Login with non-empty text, logout, close and the back button all go through Hide, which closes
 * the window and then dispatches the panel close event through DonkeyKongManager.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.DonkeyKong;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class DonkeyKongOverlay : Window, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
	{
		private const string loginMessage = "<b>This is the DonkeyKong Editor Service!</b>\n\nYou can log in to the service with any string, just use your name for example. The game will behave as if you are logged in on Kongregate with this string as your user name.";

		/// <summary>
		/// Format string; {0} is filled with the username from the API on show.
		/// </summary>
		private const string logoutMessage = "<b>Welcome {0}!</b>\n\nYou can log out of the DonkeyKong Editor Service by clicking the log out button below.";

		[SerializeField]
		private TextMeshProUGUI message;

		[Space]
		[SerializeField]
		private Pelsara.Mirage.UI.Widgets.Buttons.InputField inputField;

		[SerializeField]
		private Button loginButton;

		[SerializeField]
		private Button logoutButton;

		[SerializeField]
		private Button closeButton;

		public static void Show()
		{
			Service<IWindowService>.Instance.GetWindow<DonkeyKongOverlay>().Open();
		}

		public static void Hide()
		{
			Service<IWindowService>.Instance.GetWindow<DonkeyKongOverlay>().Close();
			DonkeyKongManager.DispatchPanelCloseEvent();
		}

		void IOnWindowInitialized.OnWindowInitialized(Window window)
		{
			loginButton.onClick.AddListener(OnLoginPressed);
			logoutButton.onClick.AddListener(OnLogoutPressed);
			closeButton.onClick.AddListener(OnClosePressed);
		}

		void IOnWindowShow.OnWindowShow()
		{
			DonkeyKongAPI aPI = DonkeyKongAPI.GetAPI();
			bool flag = aPI.Services.IsGuest();
			// The field is cleared on every show so a previously typed name does not remain.
			inputField.SetText("");
			inputField.transform.parent.gameObject.SetActive(flag);
			loginButton.transform.parent.gameObject.SetActive(flag);
			logoutButton.transform.parent.gameObject.SetActive(!flag);
			message.text = (flag ? loginMessage : string.Format(logoutMessage, aPI.Services.GetUsername()));
		}

		private void OnLoginPressed()
		{
			string text = inputField.GetText();
			// Empty input is ignored and the window stays open.
			if (!string.IsNullOrEmpty(text))
			{
				DonkeyKongAPI.GetAPI().Login(text);
				Hide();
			}
		}

		private void OnLogoutPressed()
		{
			DonkeyKongAPI.GetAPI().Logout();
			Hide();
		}

		private void OnClosePressed()
		{
			Hide();
		}

		public void OnBackButtonPressed()
		{
			OnClosePressed();
		}
	}
}
