/*
 * Shows a pack product's per-rarity drop chances as percentages. There is one visualizer per
 * rarity, and a visualizer is hidden when its chance is missing or not positive.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
	public class DropChancesDisplay : DataVisualizer<Product>
	{
		private ServiceLocator.ServiceReference<ILocalizationService> localization = new ServiceLocator.ServiceReference<ILocalizationService>();

		[SerializeField, EnumAsIndex(typeof(Rarity))]
		private GameObject[] dropChanceVisualizers = null;

		protected override void OnDisplay()
		{
			// Because && binds tighter than ||, this reads as (has pack rewards and is in the
			// Packs category) or has that product id.
			bool displayDropChances = Item.PackRewards.Count > 0 &&
				Item.Category == ShopCategory.Packs ||
				Item.ProductId == "christmas-2018-pack"; //hack to force the christmas event pack to show up properly
			gameObject.SetActive(displayDropChances);

			if (!displayDropChances)
				return;

			ShowOrHideDropChances(Rarity.Common);
			ShowOrHideDropChances(Rarity.Rare);
			ShowOrHideDropChances(Rarity.Epic);
			ShowOrHideDropChances(Rarity.Legendary);
		}

		private void ShowOrHideDropChances(Rarity rarity)
		{
			// The array is indexed by the rarity's integer value, so its order must match the
			// Rarity enum.
			GameObject display = dropChanceVisualizers[(int)rarity];
			int chance;
			// Only the first pack reward's chance table is read. A chance of 5 displays as "5 %".
			var hasChance = Item.PackRewards[0].Chances.TryGetValue(rarity, out chance);
			display.SetActive(hasChance && chance > 0);
			if (!hasChance || chance <= 0)
				return;
			display.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = chance + " %";
		}
	}
}
