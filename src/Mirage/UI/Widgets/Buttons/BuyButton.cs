/*
 * Fills a buy button from an IProduct by overriding OnDisplay and branching on the product's
 * runtime type. A StoreProduct shows its localized price string, or the "shop_buy" text when that
 * string is empty. ShopProduct and DailyOffer look up their resource through IResourceService and
 * show a localized number. When the resource has a sprite, the number sits next to that icon;
 * otherwise the resource name is appended to it. An unknown resource hides the whole GameObject
 * and skips every other write. The old-price and discount widgets are optional references, so each
 * is null-checked before use.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.SubPrefab;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
	public class BuyButton : DataVisualizer<IProduct>
	{
		private ServiceReference<IAudioService> audioManager; 
		private ServiceReference<ILocalizationService> localization;

		[SerializeField]
		private Button button;
		public Button Button { get { return button; } }
		
		[SerializeField]
		private TextMeshProUGUI moneyField;

		[SerializeField] 
		private Image currencyIcon;

		[SerializeField]
		private GameObject oldPrice;

		[SerializeField] 
		private TextMeshProUGUI oldPriceLabel;
		
		[SerializeField]
		private GameObject discountIcon;

		[SerializeField]
		private TextMeshProUGUI discountLabel;
		
		/// <summary>
		/// Fallback text used when a store product has no localized price string.
		/// </summary>
		LocalizationKey buyKey = new LocalizationKey("shop_buy");
		
		protected override void OnDisplay()
		{
			// Reset on every display, so a button disabled by a sold-out daily offer becomes
			// clickable again when it shows another item.
			button.interactable = true;

			if (Item is StoreProduct)
			{
				var storeProduct = Item as StoreProduct;

				if (!string.IsNullOrEmpty(storeProduct.LocalizedPrizeString))
				{
					moneyField.text = storeProduct.LocalizedPrizeString;
				}
				else
				{
					moneyField.text = buyKey.Localize();
				}

				currencyIcon.gameObject.SetActive(false);

				if (oldPrice != null)
				{
					oldPrice.SetActive(false);
				}
				
				if(discountIcon != null)
				{
					discountIcon.SetActive(false);
				}
			}
			else if (Item is ShopProduct)
			{
				var shopProduct = Item as ShopProduct;
				var resource = Service<IResourceService>.Instance.GetResource(shopProduct.Resource);
				
				// Hides the button and returns early when the resource is unknown. Nothing below
				// is written, so the resource is never read while it is null.
				gameObject.SetActive(resource != null);

				if (!gameObject.activeSelf)
				{
					return;
				}

				currencyIcon.sprite = resource.GetSprite();

				currencyIcon.gameObject.SetActive(currencyIcon.sprite != null);

				// Shows the discounted amount when discounted. For example, with Cost 100 and
				// DiscountedAmount 80, the money field shows 80 and the old-price label shows 100.
				string costString = localization.Reference.LocalizeNumber(Item.IsDiscounted ? Item.DiscountedAmount : shopProduct.Cost);

				if (currencyIcon.sprite == null)
				{
					// With no icon, the currency is named in text after the number.
					moneyField.text = string.Format("{0} {1}", costString, resource.Name);
				}
				else
				{
					moneyField.text = costString;
				}

				if (oldPrice != null)
				{
					oldPrice.SetActive(Item.IsDiscounted);
				}
				
				if (oldPriceLabel != null)
				{
					// Uses plain ToString rather than LocalizeNumber, and is written even when the
					// product is not discounted.
					oldPriceLabel.text = shopProduct.Cost.ToString();
				}
				
				if (discountIcon != null)
				{
					discountIcon.SetActive(Item.IsDiscounted);
				}

				if (discountLabel != null)
				{
					discountLabel.text = Item.DiscountLabel;
				}
			}
			else if (Item is DailyOffer)
			{
				var offer = Item as DailyOffer;
				var resource = Service<IResourceService>.Instance.GetResource(offer.Resource);

				// Hides the whole button when an offer that is still for sale has an unknown resource.
				gameObject.SetActive(offer.MaxReached || resource != null);

				if (!gameObject.activeSelf)
				{
					return;
				}

				// A sold-out offer reaches this point even when its resource is null, so this
				// branch never touches the resource.
				if (offer.MaxReached)
				{
					currencyIcon.gameObject.SetActive(false);
					button.interactable = false;

					moneyField.text = localization.Reference.GetString("shop_soldout");
				}
				else
				{
					currencyIcon.sprite = resource.GetSprite();

					currencyIcon.gameObject.SetActive(currencyIcon.sprite != null);
					string costString = localization.Reference.LocalizeNumber(offer.Cost);

					if (currencyIcon.sprite == null)
					{
						moneyField.text = string.Format("{0} {1}", costString, resource.Name);
					}
					else
					{
						moneyField.text = costString;
					}
				}
                
				// Daily offers never show old-price or discount widgets.
				if (oldPrice != null)
				{
					oldPrice.SetActive(false);
				}
                
				if(discountIcon != null)
				{
					discountIcon.SetActive(false);
				}
			}
		}
	}
}
