/*
 * Adapts the collection panel for deck editing. The filter dropdown offers only the kingdom-less
 * option and the deck's kingdom, the list shows only owned cards of the chosen kingdom, and the
 * page is remembered across showings. Kingdom must be set before InitFilters runs.
 * displayedKingdom and cardsInKingdom are snapshots from the last filter change, and OnWindowShow
 * compares the live owned count against them.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using UnityEngine.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Configs.Decks;

namespace Pelsara.Mirage.UI.Windows.Collection
{

  public class DeckEditCollectionPanel : CardCollectionPanel<DeckEditCollectionCard>
  {
        private Pelsara.Framework.Core.ServiceLocator.ServiceReference<Pelsara.Mirage.Client.Data.GameDataService> gameData;

        private Pelsara.Framework.Core.ServiceLocator.ServiceReference<Pelsara.Mirage.Client.IDeckManager> deckManager;

        private Pelsara.Framework.Core.ServiceLocator.ServiceReference<Pelsara.Mirage.Client.ICardCollectionManager> cardCollection;

        private List<TMPro.TMP_Dropdown.OptionData> usedFilters;

        private Pelsara.Mirage.Configs.Decks.Kingdom kingdom;

        public Pelsara.Mirage.Configs.Decks.Kingdom Kingdom
        {
            get
            {
                return kingdom;
            }
            set
            {
                kingdom = value;
            }
        }

        private int lastPage;

        protected override int StartPage
        {
            get
            {
                return lastPage;
            }
        }

        private Pelsara.Mirage.Configs.Decks.Kingdom displayedKingdom = Pelsara.Mirage.Configs.Decks.Kingdom.None;

        private int cardsInKingdom;

        public override void OnWindowShow()
        {
            ResizeIfNecessary();
            // Passes true only when the owned count for the displayed kingdom has changed: for
            // example, 12 at filter time and now 13.
            RefreshFilters(cardCollection.Reference.CardsInKingdom(displayedKingdom) != cardsInKingdom);
        }

        protected override List<TMPro.TMP_Dropdown.OptionData> InitFilters()
        {
            lastPage = 0;
            usedFilters = new List<TMPro.TMP_Dropdown.OptionData>();
            // When nothing of the deck's kingdom is owned, inserting at the front reverses the
            // order of the matching options, so [None, K] becomes [K, None].
            bool noCardsInKingdom = cardCollection.Reference.CardsInKingdom(kingdom) == 0;
            for (int i = 0; i < filterOptions.Count; i++)
            {
                if (filterOptions[i].filter == Pelsara.Mirage.Configs.Decks.Kingdom.None || filterOptions[i].filter == kingdom)
                {
                    if (noCardsInKingdom)
                    {
                        usedFilters.Insert(0, filterOptions[i]);
                    }
                    else
                    {
                        usedFilters.Add(filterOptions[i]);
                    }
                }
            }
            return usedFilters;
        }

        protected override void OnSelectedPageChanged(int previousPageNumber, int pageNumber)
        {
            // Stored before calling base, so StartPage reopens on this page next time.
            lastPage = pageNumber;
            base.OnSelectedPageChanged(previousPageNumber, pageNumber);
        }

        protected override void FilterDropdownChanged(int arg0)
        {
            // A new filter always starts from the first page.
            lastPage = 0;
            // The dropdown index matches usedFilters order, whose entries are FilterOption
            // instances.
            FilterOption option = (FilterOption)usedFilters[arg0];
            // Replaces any earlier filters. The first hides unowned cards; the second returns true
            // for every card whose kingdom differs, so choosing None leaves only kingdom-less
            // cards.
            filters = new Filter[2];
            filters[0] = new ExcludeNotInCollectionFilter();
            filters[1] = new OnlyShowKingdomFilter(option.filter);
            displayedKingdom = option.filter;
            // Snapshot that OnWindowShow compares against the live count.
            cardsInKingdom = cardCollection.Reference.CardsInKingdom(displayedKingdom);
            Display();
        }
    }
}
