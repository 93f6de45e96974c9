/*
 * Listens to the Obbetro client's error and connection events from window initialization until
 * this object is destroyed. A 503 error logs the client out and shows the maintenance popup. A
 * failed connection rejects any pending reconnect promise and shows the connection-lost popup.
 * That popup's button starts a new reconnect: it creates a promise displayed by the status window
 * and refreshes the token. A successful connection resolves the promise.
 */
using UnityEngine;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Obbetro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.External;
using static Pelsara.Mirage.Client.Data.GameDataService;
using Promises;

namespace Pelsara.Mirage.UI.Windows.InfoPopup
{
	public class NetworkErrorHandler : MonoBehaviour, IOnWindowInitialized
	{
		/// <summary>
		/// Pending reconnect attempt shown by StatusWindow; null when none is in progress.
		/// </summary>
		Promise reconnectPromise;

		public void OnWindowInitialized(Window window)
		{
			ObbetroClientEventManager.ErrorEvent += OnErrorEvent;
			ObbetroClientEventManager.ConnectedEvent += OnConnectedEvent;
		}

		private void OnDestroy()
		{
			ObbetroClientEventManager.ErrorEvent -= OnErrorEvent;
			ObbetroClientEventManager.ConnectedEvent -= OnConnectedEvent;
		}

		private void OnErrorEvent(int errorCode, string errorMessage)
		{
			string actualErrorMessage = errorMessage + " [" + errorCode.ToString() + "]";
			// Only code 503 is acted on here; other codes pass through.
			if (errorCode == 503) {
				Service<IObbetroClient>.Instance.Logout();
				InfoPopupConfigItem.Maintenance.Data.Show();
			}
		}

		private void OnConnectedEvent(bool success, string message)
		{
			if (success) {
				if (reconnectPromise != null) {
					reconnectPromise.Resolve();
					reconnectPromise = null;
				}
			} else {
				if (reconnectPromise != null) {
					reconnectPromise.Reject(new System.Exception("Could not reconnect"));
					reconnectPromise = null;
				}
				void reconnect()
				{
					reconnectPromise = new Promise();
					StatusWindow.Show(reconnectPromise, true, 0f, true);

					ConnectionFlow
						.RefreshToken()
						.Catch((_) => {
							// A failed refresh re-enters this handler with success false, which
							// rejects the current promise and offers the popup again.
							OnConnectedEvent(false, "");
						});
				}
				var infoPopupData = InfoPopupConfigItem.ConnectionLostError.Data.OverrideButton1Callback(reconnect);
				infoPopupData.Show();
			}
		}
	}
}
