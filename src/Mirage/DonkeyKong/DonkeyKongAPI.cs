/*
 * Implements the IServices and IMobile interfaces locally with one shared instance. The services
 * object keeps a single user name in PlayerPrefs, and an empty name counts as a guest. Login and
 * Logout save the name through that object first and only then raise DonkeyKongManager's
 * auth-changed event, so listeners read the new user. Most mobile members are no-ops or return
 * fixed values; opening a window shows DonkeyKongOverlay instead.
 */
using Pelsara.Mirage.UI.Windows;
using System;
using UnityEngine;

namespace Pelsara.Mirage.DonkeyKong {
	public class DonkeyKongAPI {

		private static DonkeyKongAPI instance;
		private DonkeyKongServices services;
		private DonkeyKongMobile mobile;
		public static DonkeyKongAPI GetAPI() {
			// The instance is created on the first call and returned on every later call.
			instance = instance ?? new DonkeyKongAPI();
			return instance;
		}

		public Kongregate.IServices Services { get { return services; } }
		public Kongregate.IMobile Mobile { get { return mobile; } }

		private DonkeyKongAPI() {
			services = new DonkeyKongServices();
			mobile = new DonkeyKongMobile();
		}

		public void Login(string user) {
			services.SetUser(user);
			DonkeyKongManager.DispatchGameAuthChangedEvent();
		}

		public void Logout() {
			services.SetUser("");
			DonkeyKongManager.DispatchGameAuthChangedEvent();
		}

		private class DonkeyKongServices : Kongregate.IServices {
			private const String USER_KEY = "DONKEY_KONG_SERVICE_USER";

			private string user;
			private long userId;

			public void SetUser(string user) {
				this.user = user;
				// The id is the string hash of the name, widened to long. A null name throws here,
				// after the user field has already changed and before anything is saved.
				userId = user.GetHashCode();

				PlayerPrefs.SetString(USER_KEY, user);
			}

			/// <summary>
			/// Reloads the saved name, with "" as the default, and runs it through SetUser so the
			/// id is computed again and the name is written back.
			/// </summary>
			public DonkeyKongServices() {
				user = PlayerPrefs.GetString(USER_KEY, "");
				SetUser(user);
			}

			public bool IsGuest() {
				// A null or empty name means guest. Guests get id 0 and fixed placeholder token
				// and name strings.
				return String.IsNullOrEmpty(user);
			}

			public long GetUserId() {
				return IsGuest() ? 0 : userId;
			}

			public string GetGameAuthToken() {
				return IsGuest() ? "GUEST_USER_TOKEN" : user;
			}

			public string GetUsername() {
				return IsGuest() ? "GUEST_USER_NAME" : user;
			}

			public int GetNotificationCount() {
				return 0;
			}

			public bool HasKongPlus() {
				return false;
			}

			public bool HasUnreadGuildMessages() {
				return false;
			}

			public void SetCharacterToken(string characterToken) { }
		}

		private class DonkeyKongMobile : Kongregate.IMobile {
			public void OpenKongregateWindow() {
				OpenKongregateWindow("default");
			}

			public void OpenKongregateWindow(string target) {
				OpenKongregateWindow(target, "default");
			}

			/// <summary>
			/// Every overload ends here. The target and id are ignored.
			/// </summary>
			public void OpenKongregateWindow(string target, string id) {
				DonkeyKongOverlay.Show();
			}

			public Rect ButtonGetRect() {
				return new Rect();
			}

			public Texture2D ButtonGetTexture() {
				return null;
			}

			public void ButtonHide() {
			}

			public bool ButtonIsHidden() {
				return true;
			}

			public bool ButtonIsNativeRendering() {
				return false;
			}

			public void ButtonSetNativeRendering(bool nativeRendering) {
			}

			public void ButtonSetSize(int size) {
			}

			public void ButtonSetX(int x) {
			}

			public void ButtonSetY(int y) {
			}

			public void ButtonShow() {
			}

			public void CloseKongregateWindow() {
			}

			/// <summary>
			/// Always empty, so callers never see a pending URL from this API.
			/// </summary>
			public string GetOpenURL() {
				return "";
			}

			public void TrackPurchase(string productID, int quantity) {
			}
		}
	}
}
