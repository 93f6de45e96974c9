/*
 * Shows the gold and gem amounts from a product's resource rewards. Each amount is formatted into
 * its own localized string and shown in its own display. The whole component is hidden when the
 * product has no positive gold or gem reward.
 */
using Pelsara.Framework.Core;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
	public class CurrencyContentDisplay : DataVisualizer<Product>
	{
		private ServiceLocator.ServiceReference<ILocalizationService> localization = new ServiceLocator.ServiceReference<ILocalizationService>();

		[SerializeField]
		private GameObject goldDisplay = null;

		[SerializeField]
		private GameObject gemsDisplay = null;

		protected override void OnDisplay()
		{
			// Only the first reward of each type with a positive amount counts. Zero or negative
			// amounts are treated as absent.
			var softCurrency = Item.ResourceRewards.FirstOrDefault(r => r.RewardType == RewardDisplay.RewardType.Gold && r.Amount > 0);
			var hardCurrency = Item.ResourceRewards.FirstOrDefault(r => r.RewardType == RewardDisplay.RewardType.Gem && r.Amount > 0);
			bool hasRewards = softCurrency != null || hardCurrency != null;
			gameObject.SetActive(hasRewards);

			if (!hasRewards)
				return;

			// The localized string is a format pattern whose {0} receives the amount. An amount of
			// 500 fills it as 500.
			if (softCurrency != null)
				goldDisplay.GetComponentInChildren<TextMeshProUGUI>().text = string.Format(
					localization.Reference.GetString("product-soft-currency-small", null), softCurrency.Amount);
			// The display's visibility follows whether its reward was found, so an unused display
			// is hidden even if its text is stale.
			goldDisplay.SetActive(softCurrency != null);

			if (hardCurrency != null)
				gemsDisplay.GetComponentInChildren<TextMeshProUGUI>().text = string.Format(
					localization.Reference.GetString("product-hard-currency-small", null), hardCurrency.Amount);
			gemsDisplay.SetActive(hardCurrency != null);
		}
	}
}
