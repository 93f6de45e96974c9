/*
 * Kingdom helpers: one finds the deck visuals item named after the kingdom, the other infers a
 * player's kingdom from the cards that player owns.
 */
using System.Linq;
using Pelsara.Framework.Enums;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.DeckVisualization;

namespace Pelsara.Mirage.Configs.Decks
{
	public static class KingdomExtentions
	{
		public static DeckVisualsDataItem GetVisuals(this Kingdom kingdom)
		{
			return Enum<DeckVisualsDataItem>.GetEnumItemByName(kingdom.ToString());
		}

		public static Kingdom GetKingdomOfPlayer(this Player player)
		{
			// Takes the first owned card whose kingdom is not None; no cards or only None cards
			// give Kingdom.None.
			return ClientModel<Card>.GetAll().FindAll(c => c.Owner == player).Select(c => c.Kingdom).Where(k => k != Kingdom.None).DefaultIfEmpty(Kingdom.None).First();
		}
	}
}
