/*
 * Two managers, both initialized from server startup data. One holds collection cards, answering
 * containment, level, per-kingdom counts and card lookups, and updates a card's current amount.
 * The other builds card templates from JSON and returns them by id and level, with the level
 * defaulting to 1.
 */
using Pelsara.Framework.Core.EventTracking;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Multiplayer;
using Obbetro;
using System.Collections.Generic;

namespace Pelsara.Mirage.Client
{
	public interface ICardCollectionManager
	{
		void Initialize(ServerStartupData serverStartupData);

		bool Contains(string cardId);

		int GetLevel(string cardId);

		int CardsInKingdom(Kingdom kingdom);

		CollectionCard GetCard(string cardId);

		CollectionCard[] GetAllCards();

		void UpdateCard(string cardId, int currentAmount);
	}

	public interface ICardConfigManager
	{
		void Initialize(ServerStartupData startupData);

		void AddCardTemplate(CardTemplate cardTemplate);

		CardTemplate GenerateCardTemplate(JSONObject cardTemplate);

		CardTemplate GetCardTemplate(string cardId, int level = 1);

		List<CardTemplate> GetAllCardTemplates();
	}
}
