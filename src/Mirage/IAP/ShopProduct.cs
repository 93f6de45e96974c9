/*
 * Sells a product for in-game currency. Purchase first asks the player in a popup whether to spend
 * the cost. Only on confirmation does it send the buy request to the server and wait for the
 * reply. HandleCost settles an inner promise from the popup buttons. BuyProduct settles the
 * promise returned by Purchase from whichever comes first: a server reply, a network error or a
 * five-second timeout. Each of those three handlers detaches the other two, so a late event cannot
 * settle the promise a second time.
 */
using System;
using Promises;
using UnityEngine;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Obbetro;

namespace Pelsara.Mirage.IAP
{
	public class ShopProduct : Product
	{
		private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
		private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

		public string Resource { get; private set; }
		public int Cost { get; private set; }

		public ShopProduct(string id, ProductConfigData data, DiscountsConfigData discountData = null) : base(id, data, discountData)
		{
			Cost = data.cost;
			Resource = data.resource;
		}

		/// <summary>
		/// Uses the discounted amount when a discount applies. shortage is floored at zero: with a
		/// cost of 100 and 60 held, shortage is 40 and the result is false; with 150 held, shortage
		/// is 0 and the result is true.
		/// </summary>
		private bool CanAfford(out string resource, out int cost, out int shortage)
		{
			IResourceService resourceService = Service<IResourceService>.Instance;
			resource = Resource;
			cost = IsDiscounted ? DiscountedAmount : Cost;
			shortage = Math.Max(0, cost - resourceService.GetAmount(resource));
			return resourceService.GetAmount(resource) >= cost;
		}

		private void HandleCost(Promise promise)
		{
			string resource = "";
			int cost;
			int shortage;
			if(!CanAfford(out resource, out cost, out shortage))
			{
				InfoPopupData popup;
				// Any resource other than "hard" gets the coins popup, whose first button opens
				// the soft-currency shop.
				if(resource != "hard")
				{
					popup = InfoPopupConfigItem.InsufficientCoins.Data.OverrideButton1Callback(
						() => ShopWindow.Show(ShopCategory.SoftCurrency));
				}
				else
				{
					popup = InfoPopupConfigItem.InsufficientGems.Data.OverrideButton1Callback(
						() => ShopWindow.Show(ShopCategory.HardCurrency));
				}

				string resourceName = localization.Reference.GetString("resource-" + resource).ToLower();
				
				// The first button keeps its shop-opening callback and also rejects, so the
				// purchase ends even when the player goes to the shop.
				popup.OverrideTitleFormatArguments(new object[] {resourceName})
					.OverrideMessageFormatArguments(new object[] {resourceName, shortage})
					.OverrideButton1LabelFormatArguments(new object[] {resourceName})
					.AppendButton1Callback(() => promise.Reject(null))
					.Show();
			}
			else
			{
				string resourceName = localization.Reference.GetString("resource-" + resource).ToLower();

				// Confirming resolves the promise, which lets Purchase start BuyProduct; closing
				// rejects it and the purchase ends.
				InfoPopupConfigItem.BuyConfirmation.Data
					.OverrideTitleFormatArguments(new object[] {resourceName})
					.OverrideMessageFormatArguments(new object[] {resourceName, cost})
					.OverrideButton1Callback(() => promise.Resolve())
					.AppendCloseButtonCallback(() => promise.Reject(null))
					.Show();
			}
		}

		private void BuyProduct(Promise promise)
		{
			Routine timeoutRoutine = null;
			Action<UserDataUpdate> receiveShopItemCallback = null;
			Action<int, string> networkErrorCallback = null;
			StatusWindow.Show(promise);

			networkErrorCallback = (errorCode, errorMessage) =>
			{
				ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
				timeoutRoutine.Stop();
				multiplayerService.Reference.GetListener<ReceiveShopItemListener>().RemoveCallback(receiveShopItemCallback);
				promise.Reject(new NetworkErrorException(errorCode, errorMessage));
			};
			
			ObbetroClientEventManager.ErrorEvent += networkErrorCallback;
			
			// Assigned before the listener is added and the request is sent, because the error and
			// reply handlers call Stop on it.
			timeoutRoutine = Routine.WaitForSeconds(5, () =>
			{
				ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
				multiplayerService.Reference.GetListener<ReceiveShopItemListener>().RemoveCallback(receiveShopItemCallback);
				promise.Reject(new TimeoutException());
			});
			
			receiveShopItemCallback = (userDataUpdate) =>
			{
				ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
				timeoutRoutine.Stop();
				multiplayerService.Reference.GetListener<ReceiveShopItemListener>().RemoveCallback(receiveShopItemCallback);
				string productName;
				// SoftCurrency maps to its own analytics name; Packs and every other category are
				// reported as a card pack.
				switch (Category)
				{
					case ShopCategory.SoftCurrency:
						productName = "Soft Currency Pack";
						break;
					case ShopCategory.Packs:
					default:
						productName = "Card Pack";
						break;
				}

				Service<IAnalyticsService>.Instance.EconomyTransaction(productName, ProductId, "Store", userDataUpdate);
				promise.Resolve();
			};
			
			// The listener is attached before the request is sent so that a fast reply is not
			// missed.
			multiplayerService.Reference.GetListener<ReceiveShopItemListener>().AddCallback(receiveShopItemCallback);
			multiplayerService.Reference.SendBuyProduct(this);
		}

		public override IPromise Purchase()
		{
			Promise initiatePurchasePromise = new Promise();
			Promise canAffordPromise = new Promise();

			// Any rejection from the cost step, whether the player declined or was short, reaches
			// the caller as a rejection with a null exception.
			canAffordPromise
				.Then(() => { BuyProduct(initiatePurchasePromise); })
				.Catch((exc) => { initiatePurchasePromise.Reject(null); });
			
			HandleCost(canAffordPromise);

			return initiatePurchasePromise;
		}
	}
}
