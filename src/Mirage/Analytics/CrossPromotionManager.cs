/*
 * Listens for Kongregate panel messages once the game scene starts. When a promo-award event
 * arrives, it parses the JSON payload into PromoAwardData and opens that payload's install URL.
 * OnDestroy removes the listener.
 */
using Kongregate;
using UnityEngine;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.SceneManagement;


namespace Pelsara.Mirage.Analytics
{
  public class CrossPromotionManager : MonoBehaviour, IOnGameSceneStart {
    private class PromoAwardData
    {
        public string promoId;
        public string item;
        public string currency;
        public int amount;
        public string installUrl;
    }

    private PromoAwardData promoAwardData = null;

    public void OnGameSceneStart() {
      // The handler is removed before it is added each time the scene starts, so a repeated
      // start delivers each event once.
      KongregateManager.eventPanelMessage -= OnKongregateEvent;
      KongregateManager.eventPanelMessage += OnKongregateEvent;
    }

    private void OnDestroy() {
      KongregateManager.eventPanelMessage -= OnKongregateEvent;
    }

    private void OnKongregateEvent(string eventName, string payload) {
      if (eventName != "KONG_API_EVENT_PROMO_AWARD") {
        return;
      }
      // Stores the parsed payload in the field, so it holds the most recent award after the URL
      // opens.
      promoAwardData = JsonUtility.FromJson<PromoAwardData>(payload);
      UnityEngine.Application.OpenURL(promoAwardData.installUrl);
    }
  }
}
