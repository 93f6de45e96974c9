/*
 * Shop product paid for through an external store. Purchase hands the product to the store
 * service. For deck products it first makes room for a deck, and once the store purchase succeeds
 * it builds and saves a deck from the card rewards. StoreProductId is set later by the store
 * service, which keys its lookups on it.
 */
using System.Collections.Generic;
using Promises;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.IAP
{
	public class StoreProduct : Product
	{
		private ServiceReference<IStoreService> storeService = new ServiceReference<IStoreService>();
		private ServiceReference<IDeckManager> deckService = new ServiceReference<IDeckManager>();
		private ServiceReference<GameDataService> gameData = new ServiceReference<GameDataService>();
		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

		public string StoreProductId { get; private set; }
		public string LocalizedPrizeString { get; set; }

		public StoreProduct(string productId, ProductConfigData productData, DiscountsConfigData discountData = null) : base(productId, productData, discountData)
		{
		}

		public void Initialize(string storeProductId)
		{
			StoreProductId = storeProductId;
		}

		/// <summary>
		/// The deck takes its kingdom from the last card that is not Neutral. If all cards are Neutral,
		/// the template's default kingdom is kept.
		/// </summary>
		private void AddDeck()
		{
			DeckTemplate deckTemplate = new DeckTemplate();
			deckTemplate.Name = Title;
			for (int i = 0; i < CardRewards.Count; i++)
			{
				if (CardRewards[i].CardTemplate.Kingdom != Kingdom.Neutral)
				{
					deckTemplate.Kingdom = CardRewards[i].CardTemplate.Kingdom;
				}

				deckTemplate.AddCard(CardRewards[i].TemplateId);
			}

			// The saved deck becomes the selected one when the save callback runs; the shop then
			// queues the deck edit window to open after rewards.
			deckService.Reference.SaveDeck(deckTemplate, (deckId) =>
			{
				gameData.Reference.SelectedDeckID = deckId;
			});

			ShopWindow.ShowAfterRewards(WindowID.DeckEditWindow);
		}

		private IPromise HandleDeck()
		{
			Promise promise = new Promise();
			// At the deck limit, the last deck in GetAllDecks order is removed to make room;
			// either way the promise resolves.
			if (deckService.Reference.DeckAmount < GeneralConfig.MaxDecks)
			{
				promise.Resolve();
			}
			else
			{
				List<DeckTemplate> deckTemplates = deckService.Reference.GetAllDecks();
				deckService.Reference.RemoveDeck(deckTemplates[deckTemplates.Count - 1]);
				promise.Resolve();
			}

			return promise;
		}

		public override IPromise Purchase()
		{
			Promise returnPromise = new Promise();

			if (IsDeck)
			{
				// Registered before resolution, so the deck is built only after the store purchase
				// has succeeded.
				returnPromise.Then(() =>
				{
					AddDeck();
				});

				HandleDeck()
					.Then(() =>
					{
						// In the deck branch a store failure is passed on as a rejection with
						// null, while the non-deck branch below passes the exception through.
						IPromise purchasePromise = storeService.Reference.Purchase(this);
						purchasePromise
							.Then(() => returnPromise.Resolve())
							.Catch((exc) => returnPromise.Reject(null));
					})
					.Catch((exc) => returnPromise.Reject(exc));

				return returnPromise;
			}

			IPromise _purchasePromise = storeService.Reference.Purchase(this);
			_purchasePromise
				.Then(() => returnPromise.Resolve())
				.Catch((exc) => returnPromise.Reject(exc));

			return returnPromise;
		}
	}
}
