/*
 * Holds two static events, one for panel close and one for game auth changed, each with a static
 * method that raises it through the Dispatch extension. DonkeyKongAPI raises the auth event after
 * each login and logout.
 */
using Pelsara.Framework.Core.ServiceLocator;
using System;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;

namespace Pelsara.Mirage.DonkeyKong {
  public static class DonkeyKongManager {

	  public static event System.Action eventClosePanel;
	  public static void DispatchPanelCloseEvent() {
		  eventClosePanel.Dispatch();
	  }

	  public static event System.Action eventGameAuthChanged;
	  public static void DispatchGameAuthChangedEvent() {
		  eventGameAuthChanged.Dispatch();
	  }
  }
}
