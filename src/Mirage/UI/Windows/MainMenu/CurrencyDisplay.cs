/*
 * Shows the amount of one configured resource type as a localized number, drawn on every window
 * show. With autoUpdate set, it also follows the resource's amount-changed event between show and
 * hide.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Resources;

namespace Pelsara.Mirage.UI.Windows.MainMenu
{
	public class CurrencyDisplay : MonoBehaviour, IOnWindowShow, IOnWindowHide
	{
		[SerializeField]
		private TextMeshProUGUI amountText = default;
		[SerializeField]
		private ResourceType resourceType = default;
		[SerializeField]
		private bool autoUpdate = default;

		private ServiceReference<ILocalizationService> localization;

		private Resource resource => resourceType.Resource;

		/// <summary>
		/// Mirrors the subscription in OnWindowShow, so autoUpdate must have the same value at show
		/// and hide for the pair to balance.
		/// </summary>
		public void OnWindowHide()
		{
			if (autoUpdate) {
				resource.OnAmountChangedEvent -= Display;
			}
		}

		public void OnWindowShow()
		{
			if (autoUpdate) {
				resource.OnAmountChangedEvent += Display;
			}
			Display(resource.Amount);
		}

		private void Display(int newAmount)
		{
			amountText.text = localization.Reference.LocalizeNumber(newAmount);
		}
	}
}
