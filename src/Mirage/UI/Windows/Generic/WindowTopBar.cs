/*
 * Top-bar widget whose change-name button is shown only while the Kongregate session is a guest,
 * rechecked on every window show. Clicking it opens the Kongregate username info popup, with the
 * popup's first button rerouted to open Kongregate's registration window instead of its configured
 * action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.External;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Windows.Generic
{
	public class WindowTopBar : MonoBehaviour, IOnWindowShow, IOnWindowInitialized
	{
		[SerializeField]
		private Button changeNameButton;

		void IOnWindowInitialized.OnWindowInitialized(Window window)
		{
			changeNameButton.onClick.AddListener(OnChangeNameClick);
		}

		void IOnWindowShow.OnWindowShow()
		{
			var kongregate = KongregateAPI.GetAPI();
			changeNameButton.gameObject.SetActive(kongregate.Services.IsGuest());
		}

		private void OnChangeNameClick()
		{
			var kongregate = KongregateAPI.GetAPI();
			var infoPopupData = InfoPopupConfigItem.KongregateUsername.Data.OverrideButton1Callback(() => {
				kongregate.Mobile.OpenKongregateWindow("registration");
			});
			infoPopupData.Show();
		}
	}
}
