/*
 * Card filters share one contract: Remove returns true for a card template that should be hidden,
 * so several can be combined, as DeckEditCollectionPanel does. The checks test deck membership,
 * ownership through the card collection service, or the card's kingdom.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Gameplay;

namespace Pelsara.Mirage.UI.Windows.Collection
{
	
	public abstract class Filter
	{
		public abstract bool Remove(CardTemplate cardTemplate);
	}
	
	public sealed class ExcludeDeckFilter : Filter
	{
		private DeckTemplate deck;
		
		
		public ExcludeDeckFilter(DeckTemplate deck)
		{
			this.deck = deck;
		}
		
		public override bool Remove(CardTemplate cardTemplate)
		{
			// Matches the template Id against the deck's card id list.
			return deck.CardIds.Contains(cardTemplate.Id);
		}
	}
	
	public sealed class ExcludeNotInCollectionFilter : Filter
	{
		private ServiceReference<ICardCollectionManager> collectionManager = new ServiceReference<ICardCollectionManager>();
		
		public override bool Remove(CardTemplate cardTemplate)
		{
			// Hides cards whose id the player's collection does not contain.
			return !collectionManager.Reference.Contains(cardTemplate.Id);
		}
	}
	
	public sealed class OnlyShowSelectedAndNeutralKingdomFilter : Filter
	{
		private Kingdom selectedKingdom;
		public OnlyShowSelectedAndNeutralKingdomFilter(Kingdom kingdom)
		{
			this.selectedKingdom = kingdom;
		}
		
		public override bool Remove(CardTemplate cardTemplate)
		{
			// With K selected, a K card and a kingdom-less card stay, and a card of any other
			// kingdom is hidden.
			return selectedKingdom != cardTemplate.Kingdom && cardTemplate.Kingdom != Kingdom.None;
		}
	}
	
	public sealed class OnlyShowKingdomFilter : Filter
	{
		private Kingdom selectedKingdom;
		public OnlyShowKingdomFilter(Kingdom kingdom)
		{
			this.selectedKingdom = kingdom;
		}
		
		public override bool Remove(CardTemplate cardTemplate)
		{
			// Keeps only exact matches, so kingdom-less cards are hidden unless None is the
			// selection.
			return !(selectedKingdom == cardTemplate.Kingdom);
		}
	}
	
}
