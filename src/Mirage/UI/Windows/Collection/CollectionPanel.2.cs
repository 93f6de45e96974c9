/*
 * Shows a card collection as swipeable pages in a fixed grid of reusable visualizers.
 * OnWindowInitialized builds the grid once and hooks up the dropdowns and page swipe. Display
 * gathers the filtered collection, sorts it, cuts it into pages of maxCardsPerPage and animates
 * the start page in. Page changes from the swipe animate the same visualizers out and refill them
 * with the new page's cards. Created and removed events report each refill, so listeners can track
 * which visualizer shows which card.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Configs.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Card = Pelsara.Mirage.Client.Cards.Card;
using Pelsara.Framework.Attributes;
using System;

namespace Pelsara.Mirage.UI.Windows.Collection
{
	public class CollectionPanel<T> : MonoBehaviour, IOnWindowShow, IOnWindowInitialized where T : AnimatedCollectionCardVisualizer
	{		
		private ServiceReference<ICardCollectionManager> cardCollectionManager;
		private ServiceReference<ICardConfigManager> cardConfigManager;
		private ServiceReference<ILocalizationService> localization;
		private ServiceReference<IDeckManager> deckManager;
		private ServiceReference<GameDataService> gameData;
		
		private RectTransform rectTransform;

		#region INSPECTOR
		[SerializeField] private PageSwipe pageSwipe;
		[SerializeField] private SwipeFeedback swipeFeedback;
		[SerializeField] private Transform cardsRoot;
		[SerializeField] private GameObject prefabObject;
		[SerializeField] private int maxCardsPerPage = 12;
		/// <summary>
		/// The grid's column count is maxCardsPerPage / numberOfRows with integer division, so 12
		/// and 4 give 3.
		/// </summary>
		[SerializeField] private int numberOfRows = 4;
		[SerializeField] private int rowDistance = 200;
		[SerializeField] private int colomDistance = 200;
		private int amountOfPages;
		#endregion

		protected Filter[] filters;
		private List<CollectionCard> collectionCards;
		#region DROPDOWNS
		[SerializeField] private DropdownSubprefab filterDropdown;
		[SerializeField] private DropdownSubprefab sortDropdown;
		#endregion

		protected CardElement sortBy = CardElement.Cost;
		[SerializeField] protected List<SortingOption> sortingOptions;
		[SerializeField] protected List<FilterOption> filterOptions;
		
		private List<string> excludeCardIds = new List<string>();
		private List<T> visualizers = new List<T>();
		
		private List<List<CollectionCard>> pages;
		protected virtual int StartPage => 0;
		public event Action OnPreDisplayEvent;
		public event Action OnDisplayEvent;

		public event Action<T> OnCardDisplayCreatedEvent;
		public event Action<T> OnCardDisplayRemovedEvent;

		private bool isDisplaying;
		/// <summary>
		/// True between Display and Reset; SoftDisplay uses it to choose between a full rebuild and
		/// a redraw.
		/// </summary>
		public bool IsDisplaying => isDisplaying;
		
		/// <summary>
		/// Becomes true after the first show, so only that show resets the dropdowns to their first
		/// options.
		/// </summary>
		private bool filtersApplied;
		
		public void OnWindowInitialized(Window window)
		{
			CreateVisualizerGrid();

			if (filterDropdown != null)
			{
				filterDropdown.Instance.onValueChanged.AddListener(FilterDropdownChanged);
			}
			
			if (sortDropdown != null)
			{
				sortDropdown.Instance.onValueChanged.AddListener(SortDropdownChanged);
			}
			
			pageSwipe.OnSelectedPageChanged += OnSelectedPageChanged;
			swipeFeedback.SetPageSwipe(pageSwipe);
		}

		public virtual void OnWindowShow()
		{
			RefreshFilters(!filtersApplied);
			if (!filtersApplied)
			{
				filtersApplied = true;
			}
		}

		public void RefreshFilters(bool resetValue = false)
		{
			filterDropdown.Instance.ClearOptions();
			sortDropdown.Instance.ClearOptions();

			filterDropdown.Instance.AddOptions(InitFilters());
			sortDropdown.Instance.AddOptions(InitSorting());

			if (resetValue)
			{
				filterDropdown.Instance.value = 0;
				sortDropdown.Instance.value = 0;
				// Applying filter option 0 also runs Display, so the first show lists the
				// collection.
				FilterDropdownChanged(0);
			}
		}

		protected virtual List<TMP_Dropdown.OptionData> InitFilters()
		{
			List<TMP_Dropdown.OptionData> optionDatas = new List<TMP_Dropdown.OptionData>();

			for (int i = 0; i < filterOptions.Count; i++)
			{
				optionDatas.Add(filterOptions[i]);
			}
			
			return optionDatas;
		}

		protected virtual List<TMP_Dropdown.OptionData> InitSorting()
		{
			List<TMP_Dropdown.OptionData> optionDatas = new List<TMP_Dropdown.OptionData>();

			for (int i = 0; i < sortingOptions.Count; i++)
			{
				optionDatas.Add(sortingOptions[i]);
			}
			
			return optionDatas;
		}
		
		private void CreateVisualizerGrid()
		{
			// Cell i sits at row i % numberOfRows, which sets x, and colom i / numberOfRows, which
			// sets y, centred on cardsRoot. With 12 cards, 4 rows and 200 spacing, x runs from
			// -300 to 300 and y from 200 to -200, so cell 5 lands at (-100, 0).
			int colomns = maxCardsPerPage / numberOfRows;

			for (int i = 0; i < maxCardsPerPage; i++)
			{
				GameObject temp = (GameObject)Instantiate(prefabObject, cardsRoot);
				int row = i % numberOfRows;
				int colom = i / numberOfRows;

				temp.transform.localScale = Vector3.one;
				temp.transform.localPosition = new Vector3(((numberOfRows - 1) * -rowDistance / 2) + (row * rowDistance), ((colomns - 1) * colomDistance / 2) - (colom * colomDistance), 0f);

				// Cells start hidden and are shown only when a page gives them a card.
				temp.SetActive(false);
				T newCardVisualizer = temp.GetComponent<T>();
				newCardVisualizer.Create();
				visualizers.Add(newCardVisualizer);
				newCardVisualizer.OnCardClickedEvent += OnCardClicked;
			}
		}

		protected virtual void OnCardClicked(CollectionCard card)
		{
			CardInfoWindow.Show(card);
		}

		private void SortDropdownChanged(int arg0)
		{
			// Dropdown indices line up with sortingOptions because InitSorting adds the options in
			// list order.
			sortBy = sortingOptions[arg0].sortBy;
			Display();
		}

		protected virtual void FilterDropdownChanged(int arg0)
		{
			// Replaces any filters set through ApplyFilter with the single kingdom filter of the
			// chosen option.
			filters = new Filter[]
			{
				new OnlyShowKingdomFilter(filterOptions[arg0].filter)
			};
			Display();
		}
		
		public void SoftDisplay()
		{
			if (!isDisplaying)
			{
				Display();
				return;
			}

			// While already displaying, the pages are not rebuilt and the visualizers just redraw,
			// so filters passed to ApplyFilter change the pages only at the next full Display.
			for (int i = 0; i < visualizers.Count; i++)
			{
				visualizers[i].Display();
				visualizers[i].Show();
			}
		}
		
		///<summary> Displays the collection panel from the beginning. </summary>
		public void Display()
		{
			isDisplaying = true;

			collectionCards = null;
			PopulatePages();
			
			// Passing -1 as the previous page makes leftOut true, the same direction as moving to
			// a higher page.
			AnimatePageIn(-1, StartPage);
			
			pageSwipe.SetAmountOfPages(this.pages.Count);
			pageSwipe.SetPage(StartPage, true);
			
			// Each page's feedback entry counts its grid columns in use, rounded up; 7 cards with
			// 4 rows give 2.
			List<SwipeFeedback.PageInfo> pages = this.pages.Select(list =>
				new SwipeFeedback.PageInfo(Mathf.CeilToInt(list.Count / (float) numberOfRows))).ToList();
			swipeFeedback.SetPages(pages, StartPage);
		}
		
		protected virtual List<CollectionCard> GetCollection()
		{
			List<CardTemplate> cardTemplates = cardConfigManager.Reference.GetAllCardTemplates();
			cardTemplates.Filter(filters);

			collectionCards = new List<CollectionCard>();
			
			for (int i = 0; i < cardTemplates.Count; i++)
			{
				// Owned cards come from the collection manager, and templates not owned fall back
				// to GetCollectionCard(1), so each template passing the filters is listed unless
				// its id is excluded.
				CollectionCard collectionCard = cardCollectionManager.Reference.GetCard(cardTemplates[i].Id);
				if (collectionCard == null)
				{
					collectionCard = cardTemplates[i].GetCollectionCard(1);
				}
				if (excludeCardIds.Contains(collectionCard.CardTemplate.Id))
					continue;
				collectionCards.Add(collectionCard);
			}

			return collectionCards;
		}
		
		private void PopulatePages()
		{
			List<CollectionCard> collection = GetCollection();
			collection.Sort(sortBy);
			
			// The page count rounds up: 25 cards at 12 per page give 24 / 12 + 1 = 3 pages of 12,
			// 12 and 1. An empty collection gives one empty page, so pages[0] exists.
			amountOfPages = ((collection.Count - 1) / maxCardsPerPage) + 1;

			pages = new List<List<CollectionCard>>();

			for (int i = 0; i < amountOfPages; i++)
			{
				int cardIndex = i * maxCardsPerPage;
				int cardsOnPage = collection.Count - cardIndex < maxCardsPerPage ? collection.Count - cardIndex : maxCardsPerPage;
				
				var cardList = new List<CollectionCard>();

				for (int c = 0; c < cardsOnPage; c++)
				{
					cardList.Add(collection[cardIndex + c]);
				}

				pages.Add(cardList);
			}
		}
		
		public void GoToPage(int pageNumber, bool animated = true)
		{
			pageSwipe.SetPage(pageNumber, animated);
			// Without animation the cards are filled at once by SetPage, after which the swipe is
			// set to the same page with animation.
			if (animated == false)
			{
				SetPage(pageNumber);
				pageSwipe.SetPage(pageNumber, true);
			}
		}
		
		private void SetPage(int pageNumber)
		{
			List<CollectionCard> page = pages[pageNumber];

			// Removed is raised for every visualizer before any refill, so listeners drop all old
			// pairings first.
			for (int i = 0; i < visualizers.Count; i++)
			{
				OnCardDisplayRemoved(visualizers[i]);
			}

			// Filled from the last index down; visualizers beyond the page's card count are
			// hidden.
			for (int i = visualizers.Count - 1; i >= 0; i--)
			{
				T visualizer = visualizers[i];
				if (i < page.Count)
				{
					CollectionCard card = page[i];
					
					visualizer.gameObject.SetActive(true);
					visualizer.Reset();
					visualizer.Initialize(card);
					visualizer.Display();
					
					OnCardDisplayCreated(visualizer);
				}
				else
				{
					visualizer.gameObject.SetActive(false);
				}
			}
		}

		private void OnSelectedPageChanged(int previousPageNumber, int pageNumber)
		{
			if (previousPageNumber != pageNumber)
			{
				AnimatePageIn(previousPageNumber, pageNumber);
			}
		}

		private void AnimatePageIn(int previousPageNumber, int pageNumber)
		{
			Routine.Start(AnimatePageInEnumerator(previousPageNumber, pageNumber));
		}
		
		private IEnumerator AnimatePageInEnumerator(int previousPageNumber, int pageNumber)
		{
			// Dragging is turned off for the whole transition and turned back on at its end.
			DisableDrag();
			
			List<CollectionCard> page = pages[pageNumber];
			Routine[] waitRoutines = new Routine[visualizers.Count];

			// Moving to a higher page number animates cards out one way and in the opposite way.
			bool leftOut = previousPageNumber < pageNumber;

			// Destroy all
			for (int i = 0; i < visualizers.Count; i++)
			{
				OnCardDisplayRemoved(visualizers[i]);
			}

			// Wait for all cards to animate out
			for (int i = (visualizers.Count - 1); i >= 0; i--)
			{
				T visualizer = visualizers[i];

				// Only visible cards animate out, 0.01 seconds apart; hidden ones leave a null
				// entry in waitRoutines.
				if (visualizer.gameObject.activeSelf)
				{
					waitRoutines[i] = visualizer.AnimateOut(leftOut);
					yield return new WaitForSeconds(0.01f);
				}
			}
			
			// Show and animate all visualizers
			for (int i = visualizers.Count - 1; i >= 0; i--)
			{
				// Each card waits for its own out animation before being refilled and animated in.
				yield return waitRoutines[i];
				
				T visualizer = visualizers[i];
				if (i < page.Count)
				{
					CollectionCard card = page[i];
					
					visualizer.gameObject.SetActive(true);
					visualizer.Reset();
					visualizer.Initialize(card);
					visualizer.Display();
					
					visualizer.AnimateIn(!leftOut);
					
					OnCardDisplayCreated(visualizer);
				}
				else
				{
					visualizer.gameObject.SetActive(false);
				}
			}
			
			EnableDrag();
		}

		private void EnableDrag()
		{
			pageSwipe.Activate();
		}

		private void DisableDrag()
		{
			pageSwipe.Deactivate();
		}
		
		public void Reset()
		{
			// Does nothing unless displaying; after it runs, the next SoftDisplay rebuilds the
			// pages through Display.
			if (!isDisplaying)
				return;
			
			isDisplaying = false;
			
			// Reset all cards
			for (int i = 0; i < visualizers.Count; i++)
			{
				T visualizer = visualizers[i];
				visualizer.Reset();
				visualizer.gameObject.SetActive(false);
			}
		}
		
		// --- APPLY FILTERS --- //
		
		public void ApplyFilter(params Filter[] filters)
		{
			this.filters = filters;
			SoftDisplay();
		}
		
		
		// --- EVENTS --- //
		
		private void OnCardDisplayCreated(T collectionVisualizer)
		{
			DispatchOnCardDisplayCreatedEvent(collectionVisualizer);
		}
		
		private void DispatchOnCardDisplayCreatedEvent(T collectionVisualizer)
		{
			if (OnCardDisplayCreatedEvent != null)
				OnCardDisplayCreatedEvent(collectionVisualizer);
		}

		private void OnCardDisplayRemoved(T collectionVisualizer)
		{
			DispatchOnCardDisplayRemovedEvent(collectionVisualizer);
		}
		
		private void DispatchOnCardDisplayRemovedEvent(T collectionVisualizer)
		{
			if (OnCardDisplayRemovedEvent != null)
				OnCardDisplayRemovedEvent(collectionVisualizer);
		}

		/// <summary>
		/// Returns the visualizer whose Item is the given card, or null when no cell currently
		/// shows it, for instance when the card is on another page.
		/// </summary>
		public T GetVisualizer(CollectionCard collectionCard)
		{
			for (int i = 0; i < visualizers.Count; i++)
			{
				if (visualizers[i].Item == collectionCard)
				{
					return visualizers[i];
				}
			}
			return null;
		}
	}
}
