/*
 * Shows the cards a shop product grants. The component hides itself when the product has none.
 * Small card lists are shown directly, while large ones are replaced by a fixed preview set.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.UI
{
	public class CardContentDisplay : DataVisualizer<Product>
	{
		private ServiceLocator.ServiceReference<ILocalizationService> localization = new ServiceLocator.ServiceReference<ILocalizationService>();

		[SerializeField]
		private TextMeshProUGUI message = null;

		[SerializeField]
		private LayoutGroup layoutGroup = null;

		[SerializeField]
		private GameObject cardVisuals = null;

		protected override void OnDisplay()
		{
			bool hasContent = Item.CardRewards.Count > 0;
			gameObject.SetActive(hasContent);
			// This only matters for the hidden case, because the next step sets the message's
			// visibility from IsDeck.
			message.gameObject.SetActive(hasContent);
			if (!hasContent)
				return;
			message.gameObject.SetActive(Item.IsDeck);
			message.text = localization.Reference.GetString("shop_purchase_deck_slot_warning", null);
			List<IVisualizableAsCard> cards;
			// Products with 20 or more card rewards show the twelve fixed preview templates below
			// instead of every reward. Products with 1 to 19 show each reward's own template.
			if (Item.CardRewards.Count < 20)
			{
				cards = Item.CardRewards.Select<CardReward, IVisualizableAsCard>(r => r.CardTemplate).ToList();
			}
			else
			{
				string[] previewCardIds = new string[] { "u014", "u006", "b002", "s006", "u102", "u113", "u213", "u206", "u304", "u313", "u403", "u408" };
				ICardConfigManager cardConfigManager = ServiceLocator.Service<ICardConfigManager>.Instance;
				cards = previewCardIds.Select<string, IVisualizableAsCard>(id => cardConfigManager.GetCardTemplate(id, 1)).ToList();
			}
			// Each CardVisuals returned for the list is shrunk to half scale and switched to the
			// small graphics size. DispatchCardVisualsChange is called last, after all settings
			// are applied.
			var visuals = layoutGroup.Update<IVisualizableAsCard, CardVisuals>(cards, cardVisuals);
			for (int i = 0; i < visuals.Count; i++)
			{
				var item = visuals[i];
				item.transform.localScale = Vector3.one * 0.5f;
				item.SetGraphicsSize(CardVisuals.Size.Small);
				item.SetAvailableGraphics(true);
				item.DispatchCardVisualsChange();
			}
		}
	}
}
