/*
 * Shows the card collection as pages of a fixed grid of reusable card visualizers, with a filter
 * dropdown, a sort dropdown and swipe paging. OnWindowInitialized builds the slot pool and wires
 * the dropdowns and page swipe. OnWindowShow may rebuild the grid for a new resolution and
 * refreshes the dropdowns; the filter change then calls Display. Display fetches, filters and
 * sorts the cards (GetCollection) and splits their indices into pages (PopulatePages). It then
 * animates in StartPage, and later swipes animate other pages in through a coroutine that reuses
 * the same slots. The shared state is collectionCards, pages (indices into collectionCards),
 * visualizers and currentPage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Serialization;

namespace Pelsara.Mirage.UI.Windows.Collection
{
	/// <summary>
	/// T is the visualizer component fetched from each instantiated prefab; the pool holds exactly
	/// maxCardsPerPage of them, one per grid cell.
	/// </summary>
	public class CardCollectionPanel<T> : CardCollectionPanel, IOnWindowInitialized, IOnWindowShow where T : CollectionCardVisualizer
	{
		private ServiceReference<ICardCollectionManager> cardCollectionManager = new ServiceReference<ICardCollectionManager>();
		private ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();
		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
		private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
		private ServiceReference<GameDataService> gameData = new ServiceReference<GameDataService>();
		private ServiceReference<ResolutionService> resolutionService = new ServiceReference<ResolutionService>();
		private ServiceReference<PlatformService> platfoService = new ServiceReference<PlatformService>();
		private RectTransform cachedRectTransform;
		[SerializeField]
		private PageSwipe pageSwipe;
		[SerializeField]
		private SwipeFeedback swipeFeedback;
		[SerializeField]
		private Transform cardsRoot;
		[SerializeField]
		private GameObject prefabObject;
		/// <summary>
		/// Also the number of pooled slots. When resizeDynamically is set, Resize overwrites it
		/// with rows times columns.
		/// </summary>
		[SerializeField]
		private int maxCardsPerPage = 12;
		[SerializeField, FormerlySerializedAs("numberOfRows")]
		private int numberOfColumns = 4;
		[SerializeField, FormerlySerializedAs("rowDistance")]
		protected int distanceBetweenColumns = 200;
		[SerializeField, FormerlySerializedAs("colomDistance")]
		protected int distanceBetweenRows = 200;
		[Tooltip("This will allow the number of rows and columns to be calculated dynamically based on the size of the RectTransform and distanceBetweenColumns / distanceBetweenRows")]
		[SerializeField]
		private bool resizeDynamically;
		private RectTransform cachedPrefabRectTransform;
		private int amountOfPages;
		/// <summary>
		/// Subtracted from the rect width (and heightBuffer from the height) before counting how
		/// many columns or rows fit.
		/// </summary>
		[SerializeField]
		private float widthBuffer;
		[SerializeField]
		private float heightBuffer;
		[SerializeField]
		private AudioGroup swipeAudio;

		/// <summary>
		/// Page shown by Display and given to the page swipe; subclasses override it to open
		/// elsewhere.
		/// </summary>
		protected virtual int StartPage
		{
			get { return 0; }
		}

		protected RectTransform rectTransform
		{
			get
			{
				if (cachedRectTransform == null)
				{
					cachedRectTransform = GetComponent<RectTransform>();
				}
				return cachedRectTransform;
			}
		}

		protected RectTransform prefabRectTransform
		{
			get
			{
				if (cachedPrefabRectTransform == null)
				{
					cachedPrefabRectTransform = prefabObject.GetComponent<RectTransform>();
				}
				return cachedPrefabRectTransform;
			}
		}

		protected Filter[] filters;
		protected CardElement sortBy = CardElement.Cost;

		private List<string> excludeCardIds = new List<string>();

		/// <summary>
		/// Replaced by every GetCollection call. The indices in pages point into this list, so the
		/// two must be rebuilt together.
		/// </summary>
		private List<CollectionCard> collectionCards;
		private List<T> visualizers = new List<T>();
		/// <summary>
		/// Page i holds the indices i * maxCardsPerPage up to the end of that page, and the inner
		/// lists are reused between Display calls.
		/// </summary>
		private List<List<int>> pages = new List<List<int>>();
		[SerializeField]
		private Pelsara.Mirage.UI.Widgets.Generic.DropdownSubprefab filterDropdown;
		[SerializeField]
		private Pelsara.Mirage.UI.Widgets.Generic.DropdownSubprefab sortDropdown;
		[SerializeField]
		protected List<FilterOption> filterOptions;
		[SerializeField]
		protected List<SortingOption> sortingOptions;

		public event Action<T> OnCardDisplayCreatedEvent;

		public event Action<T> OnCardDisplayRemovedEvent;

		public override int PagesCount
		{
			get { return pages.Count; }
		}

		public override int CurrentPage
		{
			get { return currentPage; }
		}

		/// <summary>
		/// Set only by a non-animated GoToPage or when the page-in animation finishes.
		/// </summary>
		private int currentPage;

		/// <summary>
		/// Set by Display and cleared by Reset and ResizeIfNecessary. SoftDisplay uses it to choose
		/// between a full Display and an in-place refresh.
		/// </summary>
		private bool isDisplaying;

		public bool IsDisplaying
		{
			get { return isDisplaying; }
		}

		private bool filtersApplied;
		/// <summary>
		/// Cleared on resolution change so that the next show recomputes the grid.
		/// </summary>
		private bool hasResizedForCurrentResolution;

		private void Awake ()
		{
			resolutionService.Reference.ResolutionChanged += OnResolutionChanged;
		}

		private void OnDestroy ()
		{
			if (resolutionService.CachedReference != null)
			{
				resolutionService.CachedReference.ResolutionChanged -= OnResolutionChanged;
			}
			if (localization.CachedReference != null)
			{
				localization.CachedReference.OnLanguageChangeEvent -= LocalizeFilters;
			}
		}

		/// <summary>
		/// Only marks the layout stale; the resize waits for the next OnWindowShow.
		/// </summary>
		private void OnResolutionChanged ()
		{
			hasResizedForCurrentResolution = false;
		}

		/// <summary>
		/// The grid is built before the dropdown and swipe listeners are added, so any Display they
		/// trigger has slots to fill.
		/// </summary>
		public virtual void OnWindowInitialized (Pelsara.Framework.UserInterface.Window window)
		{
			CreateVisualizerGrid();
			localization.Reference.OnLanguageChangeEvent += LocalizeFilters;
			// Runs once directly so the option texts are localized before the first
			// RefreshFilters.
			LocalizeFilters(localization.Reference);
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

		/// <summary>
		/// InitFilters and InitSorting hand these same option objects to the dropdowns, so
		/// rewriting their text relabels the entries without rebuilding the lists.
		/// </summary>
		private void LocalizeFilters(ILocalizationService service)
		{
			for (int i = 0; i < sortingOptions.Count; i++)
			{
				sortingOptions[i].text = localization.Reference.GetString(sortingOptions[i].key);
			}
			for(int i = 0; i < filterOptions.Count; i++)
			{
				filterOptions[i].text = localization.Reference.GetString(filterOptions[i].key);
			}
		}

		public virtual void OnWindowShow ()
		{
			// Runs first because it may clear filtersApplied, which makes the RefreshFilters below
			// reset the dropdowns and redisplay on the new grid.
			ResizeIfNecessary();
			RefreshFilters(!filtersApplied); // only reset the filters if this is our first time applying filters
			if (!filtersApplied)
			{
				filtersApplied = true;
			}
		}

		/// <summary>
		/// The grid is rebuilt only if one already exists. Before OnWindowInitialized, the new
		/// sizes are simply used when it first builds the grid.
		/// </summary>
		private void Resize (int rows, int columns)
		{
			maxCardsPerPage = rows * columns;
			numberOfColumns = columns;
			if (visualizers.Count > 0)
			{
				CreateVisualizerGrid();
			}
		}

		protected virtual void Resize ()
		{
			// Forces layout so rect reflects the current size. Example: width 900, widthBuffer
			// 100, spacing 200 gives floor(800/200) = 4 columns. Height 650, heightBuffer 50 gives
			// floor(600/200) = 3 rows and 12 cards per page.
			Canvas.ForceUpdateCanvases();
			float width = rectTransform.rect.width - widthBuffer;
			float height = rectTransform.rect.height - heightBuffer;
			int columns = Mathf.FloorToInt(width / distanceBetweenColumns);
			int rows = Mathf.FloorToInt(height / distanceBetweenRows);
			Resize(rows, columns);
		}

		protected void ResizeIfNecessary ()
		{
			if (!resizeDynamically)
			{
				return;
			}
			if (!hasResizedForCurrentResolution)
			{
				isDisplaying = false;
				filtersApplied = false;
				Resize();
				hasResizedForCurrentResolution = true;
			}
		}

		/// <summary>
		/// Rebuilds both option lists from InitFilters and InitSorting. With resetValue, both
		/// dropdowns go to index 0.
		/// </summary>
		public void RefreshFilters(bool resetValue = false)
		{
			filterDropdown.Instance.ClearOptions();
			sortDropdown.Instance.ClearOptions();

			filterDropdown.Instance.AddOptions(InitFilters());
			filterDropdown.Instance.captionText.text = filterDropdown.Instance.options[filterDropdown.Instance.value].text;
			sortDropdown.Instance.AddOptions(InitSorting());
			sortDropdown.Instance.captionText.text = sortDropdown.Instance.options[sortDropdown.Instance.value].text;

			if (resetValue)
			{
				filterDropdown.Instance.value = 0;
				sortDropdown.Instance.value = 0;
				// Called directly so the filter is applied and Display runs even if the value was
				// already 0 and setting it raised no change.
				FilterDropdownChanged(0);
			}
		}

		protected virtual List<TMP_Dropdown.OptionData> InitFilters()
		{
			List<TMP_Dropdown.OptionData> cardFilters = new List<TMP_Dropdown.OptionData>();
			for (int i = 0; i < filterOptions.Count; i++)
			{
				cardFilters.Add(filterOptions[i]);
			}

			return cardFilters;
		}

		protected virtual List<TMP_Dropdown.OptionData> InitSorting()
		{
			List<TMP_Dropdown.OptionData> sortTabs = new List<TMP_Dropdown.OptionData>();
			for (int i = 0; i < sortingOptions.Count; i++)
			{
				sortTabs.Add(sortingOptions[i]);
			}

			return sortTabs;
		}

		/// <summary>
		/// Destroys the old slots and instantiates maxCardsPerPage inactive ones centred on
		/// cardsRoot. Example: 4 columns, 3 rows, spacing 200 gives x = -300, -100, 100, 300 and y
		/// = 200, 0, -200.
		/// </summary>
		private void CreateVisualizerGrid ()
		{
			int rows = maxCardsPerPage / numberOfColumns;
			for (int i = visualizers.Count - 1; i >= 0; i--)
			{
				Destroy(visualizers[i].gameObject);
			}
			visualizers.Clear();
			for (int cardIndex = 0; cardIndex < maxCardsPerPage; cardIndex++)
			{
				GameObject cardGameObject = Instantiate(prefabObject, cardsRoot);

				int column = cardIndex % numberOfColumns;
				int row = cardIndex / numberOfColumns;

				cardGameObject.transform.localScale = Vector3.one;
				cardGameObject.transform.localPosition = new Vector3((numberOfColumns - 1) * -distanceBetweenColumns / 2 + (column * distanceBetweenColumns), (rows - 1) * distanceBetweenRows / 2 - (row * distanceBetweenRows));
				cardGameObject.SetActive(false);

				T animatedCollectionCardVisualizer = cardGameObject.GetComponent<T>();
				animatedCollectionCardVisualizer.Create();
				visualizers.Add(animatedCollectionCardVisualizer);
				// The slots are destroyed rather than unsubscribed when the grid is rebuilt.
				animatedCollectionCardVisualizer.OnCardClickedEvent += OnCardClicked;
			}
		}

		/// <summary>
		/// Opens the info window for the clicked card.
		/// </summary>
		protected virtual void OnCardClicked (CardVisuals cardVisuals, CollectionCard card, PointerEventData pointerEventData)
		{
			CardInfoWindow.Show(card);

			// On desktop after we close the card the mouse will still be over the object
			// This give a good preview of what the state would be on mobile
			if (platfoService.Reference.IsDesktop)
			{
				// Clears the hover state on the slot showing this card, found by matching its
				// Item.
				GetVisualizer(card).MouseOverPop = false;
			}
		}

		/// <summary>
		/// Integer division, so with 12 per page, item 25 is on page 2.
		/// </summary>
		protected int GetPageForItem (int itemIndex)
		{
			return Mathf.FloorToInt(itemIndex / maxCardsPerPage);
		}

		private void SortDropdownChanged (int arg0)
		{
			// arg0 indexes sortingOptions directly, so the dropdown order must match InitSorting.
			sortBy = sortingOptions[arg0].sortBy;
			Display();
		}

		protected virtual void FilterDropdownChanged (int arg0)
		{
			// Replaces any filters set through ApplyFilter with a single kingdom filter.
			filters = new Filter[1];
			filters[0] = new OnlyShowKingdomFilter(filterOptions[arg0].filter);
			Display();
		}

		/// <summary>
		/// When already displaying, updates the cards in the visible slots in place, with no
		/// repaging and no animation.
		/// </summary>
		public override void SoftDisplay ()
		{
			if (!isDisplaying)
			{
				Display();
				return;
			}
			// Called for its side effect of replacing collectionCards.
			GetCollection();
			for (int cardIndex = 0; cardIndex < visualizers.Count; cardIndex++)
			{
				T animatedCollectionCardVisualizer = visualizers[cardIndex];
				if (animatedCollectionCardVisualizer.Item != null)
				{
					// Each slot is re-fetched by card id, so its owned data is refreshed. A slot
					// whose card the manager no longer returns keeps its old data.
					CollectionCard collectionCard = cardCollectionManager.Reference.GetCard(animatedCollectionCardVisualizer.Item.CardId);
					if (collectionCard != null)
					{
						animatedCollectionCardVisualizer.Initialize(collectionCard);
						animatedCollectionCardVisualizer.Display();
						animatedCollectionCardVisualizer.Show();
					}
				}
			}
		}

		public void Display ()
		{
			isDisplaying = true;
			collectionCards = GetCollection();
			PopulatePages(collectionCards);
			// Pages are built before the animation reads them. The previous page of -1 makes
			// leftOut true.
			AnimatePageIn(-1, StartPage);
			pageSwipe.SetAmountOfPages(pages.Count);
			// Passes false as emitEvent, the same flag GoToPage forwards.
			pageSwipe.SetPage(StartPage, false);
			// Rows per page are rounded up: 10 cards with 4 columns gives ceil(2.5) = 3.
			List<SwipeFeedback.PageInfo> pageInfos = pages.Select(list => new SwipeFeedback.PageInfo(Mathf.CeilToInt((float)list.Count / numberOfColumns))).ToList();
			swipeFeedback.SetPages(pageInfos, StartPage);
		}

		protected virtual List<CollectionCard> GetCollection ()
		{
			// The templates are filtered in place by the current filters, then sorted by sortBy
			// after the exclusions.
			List<CardTemplate> cardTemplates = cardConfigManager.Reference.GetAllCardTemplates();
			cardTemplates.Filter(filters);
			collectionCards = new List<CollectionCard>();
			for (int i = 0; i < cardTemplates.Count; i++)
			{
				CollectionCard collectionCard = cardCollectionManager.Reference.GetCard(cardTemplates[i].Id);
				if (collectionCard == null)
				{
					// A template the player has no card for still appears, built through
					// GetCollectionCard(1).
					collectionCard = cardTemplates[i].GetCollectionCard(1);
				}
				// Exclusion is checked by template id, not by the collection card instance.
				if (!excludeCardIds.Contains(collectionCard.CardTemplate.Id))
				{
					collectionCards.Add(collectionCard);
				}
			}
			collectionCards.Sort(sortBy);
			return collectionCards;
		}

		private void PopulatePages (List<CollectionCard> collectionCards)
		{
			// Ceiling division: 25 cards at 12 per page gives 24/12 + 1 = 3, and 24 cards gives 2.
			// With 0 cards, -1/12 truncates to 0, so one empty page still exists for
			// AnimatePageIn.
			amountOfPages = (collectionCards.Count - 1) / maxCardsPerPage + 1;
			while (pages.Count > amountOfPages)
			{
				pages.RemoveAt(pages.Count - 1);
			}
			for (int i = 0; i < amountOfPages; i++)
			{
				int firstCardCollectionCardIndex = i * maxCardsPerPage;
				int numCardsOnPage = 0;
				// Only the last page can be short. With 25 cards, page 2 starts at 24 and holds 1.
				if (collectionCards.Count - firstCardCollectionCardIndex < maxCardsPerPage)
				{
					numCardsOnPage = collectionCards.Count - firstCardCollectionCardIndex;
				}
				else
				{
					numCardsOnPage = maxCardsPerPage;
				}
				if (i >= pages.Count)
				{
					pages.Add(new List<int>(numCardsOnPage));
				}
				List<int> page = pages[i];
				// Surplus entries are trimmed and the rest overwritten in place, so the inner list
				// objects are kept.
				while (page.Count > numCardsOnPage)
				{
					page.RemoveAt(page.Count - 1);
				}
				for (int j = 0; j < numCardsOnPage; j++)
				{
					if (j < page.Count)
					{
						page[j] = firstCardCollectionCardIndex + j;
					}
					else
					{
						page.Add(firstCardCollectionCardIndex + j);
					}
				}
			}
		}

		/// <summary>
		/// Without animation, the page is filled at once and currentPage is set. The animated path
		/// only moves the swipe, and currentPage changes when AnimatePageInEnumerator finishes.
		/// </summary>
		public override void GoToPage (int pageNumber, bool animated = true, bool emitEvent = false)
		{
			if (!animated)
			{
				currentPage = pageNumber;
				SetPage(pageNumber);
				pageSwipe.SetPage(pageNumber, emitEvent);
			}
			else
			{
				pageSwipe.SetPage(pageNumber, emitEvent);
			}
		}

		/// <summary>
		/// First raises a removal event for every slot, then fills slots from the page's indices
		/// without animating.
		/// </summary>
		private void SetPage (int pageNumber)
		{
			List<int> collectionCardIndices = pages[pageNumber];
			for (int cardIndex = 0; cardIndex < visualizers.Count; cardIndex++)
			{
				OnCardDisplayRemoved(visualizers[cardIndex]);
			}
			// Slots beyond the page's card count are reset and hidden.
			for (int cardIndex = visualizers.Count - 1; cardIndex >= 0; cardIndex--)
			{
				T animatedCollectionCardVisualizer = visualizers[cardIndex];
				if (cardIndex < collectionCardIndices.Count)
				{
					CollectionCard collectionCard = collectionCards[collectionCardIndices[cardIndex]];
					animatedCollectionCardVisualizer.gameObject.SetActive(true);
					animatedCollectionCardVisualizer.Reset();
					animatedCollectionCardVisualizer.Initialize(collectionCard);
					animatedCollectionCardVisualizer.Display();
					OnCardDisplayCreated(animatedCollectionCardVisualizer);
				}
				else
				{
					animatedCollectionCardVisualizer.Reset();
					animatedCollectionCardVisualizer.gameObject.SetActive(false);
				}
			}
		}

		protected virtual void OnSelectedPageChanged (int previousPageNumber, int pageNumber)
		{
			// Skips a non-change and a page that is already current, such as after a non-animated
			// GoToPage set currentPage first.
			if (previousPageNumber != pageNumber && currentPage != pageNumber)
			{
				AnimatePageIn(previousPageNumber, pageNumber);
			}
		}

		private void AnimatePageIn (int previousPageNumber, int pageNumber)
		{
			Routine.Start(AnimatePageInEnumerator(previousPageNumber, pageNumber));
		}

		private IEnumerator AnimatePageInEnumerator (int previousPageNumber, int pageNumber)
		{
			// Dragging stays off until the new page is fully in, so no second page change can
			// start midway.
			DisableDrag();
			List<int> page = pages[pageNumber];
			Routine[] waitRoutines = new Routine[visualizers.Count];
			// Moving forward animates old cards out one way and new ones in the opposite way.
			bool leftOut = previousPageNumber < pageNumber;
			for (int cardIndex = 0; cardIndex < visualizers.Count; cardIndex++)
			{
				OnCardDisplayRemoved(visualizers[cardIndex]);
			}
			for (int cardIndex = visualizers.Count - 1; cardIndex >= 0; cardIndex--)
			{
				T animatedCollectionCardVisualizer = visualizers[cardIndex];
				if (animatedCollectionCardVisualizer.gameObject.activeSelf == true)
				{
					// Only active slots animate out, staggered by 0.01 seconds from the last slot
					// to the first. Inactive slots leave null entries.
					waitRoutines[cardIndex] = animatedCollectionCardVisualizer.AnimateOut(leftOut);
					yield return new WaitForSeconds(0.01f);
				}
			}
			if (swipeAudio != null)
			{
				swipeAudio.PlayRandom();
			}
			for (int cardIndex = visualizers.Count - 1; cardIndex >= 0; cardIndex--)
			{
				// Each slot waits for its own out-animation before being refilled, in the same
				// last-to-first order.
				yield return waitRoutines[cardIndex];
				T animatedCollectionCardVisualizer = visualizers[cardIndex];
				if (cardIndex < page.Count)
				{
					CollectionCard collectionCard = collectionCards[page[cardIndex]];
					animatedCollectionCardVisualizer.gameObject.SetActive(true);
					animatedCollectionCardVisualizer.Reset();
					animatedCollectionCardVisualizer.Initialize(collectionCard);
					OnCardDisplayCreated(animatedCollectionCardVisualizer);
					animatedCollectionCardVisualizer.Display();
					animatedCollectionCardVisualizer.AnimateIn(!leftOut);
					OnDisplayCard(animatedCollectionCardVisualizer, collectionCard);
				}
			}
			// Set only after every slot is refilled, then dragging returns and listeners are told.
			currentPage = pageNumber;
			EnableDrag();
			DispatchOnPageChanged();
		}

		/// <summary>
		/// Hook for subclasses, called after each card starts animating in.
		/// </summary>
		protected virtual void OnDisplayCard (T visualizer, CollectionCard card)
		{
		}

		public void EnableDrag ()
		{
			pageSwipe.Activate();
		}

		public void DisableDrag ()
		{
			pageSwipe.Deactivate();
		}

		public override void Reset ()
		{
			// Does nothing unless Display has run since the last Reset.
			if (!isDisplaying)
			{
				return;
			}
			isDisplaying = false;
			for (int cardIndex = 0; cardIndex < visualizers.Count; cardIndex++)
			{
				T animatedCollectionCardVisualizer = visualizers[cardIndex];
				animatedCollectionCardVisualizer.Reset();
				animatedCollectionCardVisualizer.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Replaces the current filters and redisplays from StartPage.
		/// </summary>
		public void ApplyFilter (params Filter[] filters)
		{
			this.filters = filters;
			Display();
		}

		private void OnCardDisplayCreated (T collectionVisualizer)
		{
			DispatchOnCardDisplayCreatedEvent(collectionVisualizer);
		}

		private void DispatchOnCardDisplayCreatedEvent (T collectionVisualizer)
		{
			if (OnCardDisplayCreatedEvent != null)
			{
				OnCardDisplayCreatedEvent(collectionVisualizer);
			}
		}

		private void OnCardDisplayRemoved (T collectionVisualizer)
		{
			DispatchOnCardDisplayRemovedEvent(collectionVisualizer);
		}

		private void DispatchOnCardDisplayRemovedEvent (T collectionVisualizer)
		{
			if (OnCardDisplayRemovedEvent != null)
			{
				OnCardDisplayRemovedEvent(collectionVisualizer);
			}
		}

		public T GetVisualizer (CollectionCard collectionCard)
		{
			for (int cardIndex = 0; cardIndex < visualizers.Count; cardIndex++)
			{
				// Matches by reference, so it finds only cards in the current slots. It returns
				// null for any other card.
				if (visualizers[cardIndex].Item == collectionCard)
				{
					return visualizers[cardIndex];
				}
			}
			return default(T);
		}

		/// <summary>
		/// Every frame, puts each slot back at its grid cell using the same formula as
		/// CreateVisualizerGrid, so spacing changes apply live.
		/// </summary>
		private void Update ()
		{
			int rows = maxCardsPerPage / numberOfColumns;
			for (int cardIndex = 0; cardIndex < visualizers.Count; cardIndex++)
			{
				T animatedCollectionCardVisualizer = visualizers[cardIndex];
				int column = cardIndex % numberOfColumns;
				int row = cardIndex / numberOfColumns;
				animatedCollectionCardVisualizer.transform.localPosition = new Vector3((numberOfColumns - 1) * -distanceBetweenColumns / 2 + (column * distanceBetweenColumns), (rows - 1) * distanceBetweenRows / 2 - (row * distanceBetweenRows));
			}
		}
	}
}
