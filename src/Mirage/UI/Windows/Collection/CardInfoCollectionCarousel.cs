/*
 * Shows one card at each of its levels as a horizontal carousel that the player pages through by
 * swiping or clicking. A fixed row of visualizers is created once when the window initializes,
 * each at a fixed offset from the centre. Paging never moves them; it rebinds each one to the
 * level at its offset from the current index. Display builds the level list from the assigned
 * card, sizes the swipe control and animates in. PageSwipe page changes then drive further
 * animations, during which dragging and clicks are blocked, and Reset returns to a hidden state so
 * the next Display starts from the card's own level.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Card = Pelsara.Mirage.Client.Cards.Card;
using Pelsara.Mirage.Client;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class CardInfoCollectionCarousel : MonoBehaviour, IOnWindowInitialized, IOnWindowShow
    {
        private ServiceReference<GameDataService> gameData = ServiceReference<GameDataService>.Create();
        private ServiceReference<IDeckManager> deckManager = ServiceReference<IDeckManager>.Create();
        private ServiceReference<PlatformService> platformService = ServiceReference<PlatformService>.Create();

        /// <summary>
        /// Horizontal distance in local units between neighbouring visualizers; with the default
        /// 500 and one surrounding card the row sits at x = -500, 0 and 500.
        /// </summary>
        [SerializeField] private float spacing = 500;
        /// <summary>
        /// Number of visualizers on each side of the centred one, so there are 1 + 2 × this
        /// visualizers in all (see CardVisualsCountMax).
        /// </summary>
        [SerializeField] private int surroundingCardCount = 1;
        /// <summary>
        /// Uniform scale for cards that are not at the current page; the card on the current page
        /// tweens to scale 1.
        /// </summary>
        [SerializeField] private float unemphasizedCardSize = 0.75f;

        [SerializeField] private PageSwipe pageSwipe = null;
        [SerializeField] private SwipeFeedback swipeFeedback = null;
        [SerializeField] private Transform cardsRoot = null;
        [SerializeField] private GameObject prefabObject = null;

        [SerializeField] private AudioGroup swipeAudio;

        /// <summary>
        /// Set through Card before Display; GetCollection, CurrentCardLevelIndex and the
        /// focused-visualizer lookup all read it.
        /// </summary>
        private Pelsara.Mirage.Client.Cards.CollectionCard card = null;

        /// <summary>
        /// Levels of card in ascending level order, rebuilt by each Display; a position in this
        /// list is the page number used by PageSwipe and by index.
        /// </summary>
        private List<Client.Cards.CollectionCard> collectionCards = null;

        public Client.Cards.CollectionCard Card { set { card = value; } }
        public int Index { get { return index; } }
        public int Count { get { return collectionCards.Count; } }
        public int CardVisualsCountMax { get { return 1 + surroundingCardCount * 2; } }
        public int StartIndex { get { return CurrentCardLevelIndex; } }
        /// <summary>
        /// Levels start at 1 and pages at 0, so a level-3 card opens on page 2.
        /// </summary>
        public int CurrentCardLevelIndex { get { return card.Level - 1; } }

        /// <summary>
        /// Current page; -1 means not yet chosen, which makes Display start at
        /// CurrentCardLevelIndex, and Reset sets it back to -1.
        /// </summary>
        private int index = -1;

        /// <summary>
        /// Filled once in CreateVisualizerGrid; visualizer i always sits at offset i -
        /// surroundingCardCount from the centre.
        /// </summary>
        private List<CardInfoCardVisualizer> visualizers = new List<CardInfoCardVisualizer>();

        /// <summary>
        /// Visualizer whose visuals were moved by SetFocusedCardParent, kept so
        /// ResetFocusedCardParent can move them back even after paging changes which visualizer is
        /// focused.
        /// </summary>
        private CardInfoCardVisualizer reparentedCardVisualizer = null;

        /// <summary>
        /// First active, not faded-out visualizer that shows this card at the level of the current
        /// page (level = Index + 1); null when none matches.
        /// </summary>
        private CardInfoCardVisualizer focusedCardVisualizer
        {
            get
            {
                return visualizers
                    .FirstOrDefault(v => v.Item != null && 
                    v.Item.CardId == card.CardId &&
                    v.Item.Level == Index + 1 && 
                    v.gameObject.activeSelf &&
                    !v.IsFadedOut);
            }
        }

        /// <summary>
        /// True between Display and Reset, so Reset skips its work when nothing is shown.
        /// </summary>
        private bool isDisplaying;

        public void OnWindowShow()
        {
        }

        public void OnWindowInitialized(Window window)
        {
            CreateVisualizerGrid();

            pageSwipe.OnSelectedPageChanged += OnSelectedPageChanged;
            swipeFeedback.SetPageSwipe(pageSwipe);
        }

        /// <summary>
        /// Deactivates every visualizer and clears index so the next Display opens on the card's
        /// own level; does nothing unless Display has run since the last Reset.
        /// </summary>
        public void Reset()
        {
            if (!isDisplaying)
                return;

            isDisplaying = false;
            index = -1;

            for (int i = 0; i < visualizers.Count; i++)
            {
                CardInfoCardVisualizer visualizer = visualizers[i];
                visualizer.Reset();
                visualizer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Animates only for a real move to a page other than index; a non-animated GoToIndex sets
        /// index through SetIndex before telling PageSwipe, so the resulting notification is
        /// ignored here.
        /// </summary>
        protected virtual void OnSelectedPageChanged(int previousPageNumber, int pageNumber)
        {
            if (previousPageNumber != pageNumber && Index != pageNumber)
            {
                AnimatePageIn(previousPageNumber, pageNumber);
            }
        }

        private void AnimatePageIn(int previousPageNumber, int pageNumber)
        {
            Routine.Start(AnimatePageInEnumerator(previousPageNumber, pageNumber));
        }

        /// <summary>
        /// With animated true only PageSwipe is told, and any page-change notification it raises
        /// starts the animation through OnSelectedPageChanged; with animated false the visualizers
        /// are rebound at once first.
        /// </summary>
        public void GoToIndex(int index, bool hideOthers, bool animated = true, bool emitEvent = false)
        {
            if (!animated)
            {
                SetIndex(index, hideOthers);
                pageSwipe.SetPage(index, emitEvent);
                return;
            }

            pageSwipe.SetPage(index, emitEvent);
        }

        /// <summary>
        /// Rebinds every visualizer without animation. Example with surroundingCardCount 1 and
        /// index 0: visualizer 0 maps to collection index -1 and is deactivated, while visualizers
        /// 1 and 2 show levels 1 and 2.
        /// </summary>
        private void SetIndex(int index, bool hideOthers)
        {
            this.index = index;

            for (int i = visualizers.Count - 1; i >= 0; i--)
            {
                CardInfoCardVisualizer visualizer = visualizers[i];
                int localIndex = -surroundingCardCount + i;
                int collectionIndex = index + localIndex;

                if (collectionIndex < 0 || collectionIndex >= Count)
                {
                    visualizer.gameObject.SetActive(false);
                    continue;
                }

                Client.Cards.CollectionCard collectionCard = collectionCards[collectionIndex];

                visualizer.gameObject.SetActive(true);
                visualizer.Reset();
                visualizer.Initialize(collectionCard); 
                visualizer.Display();

                // With hideOthers only the card's own level stays visible; every other level is
                // faded out, and visible ones that were faded out earlier are faded back in.
                if (hideOthers && collectionIndex != CurrentCardLevelIndex)
                {
                    visualizer.FadeOut();
                }
                else
                {
                    if (visualizer.IsFadedOut)
                    {
                        visualizer.FadeIn();
                    }

                    visualizer.Show();
                }

                OnDisplayCard(visualizer, collectionCard);
            }
        }

        public void EnableDrag()
        {
            pageSwipe.Activate();
        }

        public void DisableDrag()
        {
            pageSwipe.Deactivate();
        }

        /// <summary>
        /// Drag is disabled for the whole animation and enabled again at the end, so clicks and
        /// swipes cannot start an overlapping run.
        /// </summary>
        private IEnumerator AnimatePageInEnumerator(int previousIndex, int newIndex)
        {
            DisableDrag();

            // index is updated up front so OnDisplayCard and the focused-visualizer lookup already
            // use the new page.
            index = newIndex;

            Routine[] waitRoutines = new Routine[visualizers.Count];
            // Moving to a higher page sends cards out on one side and brings the new ones in from
            // the other, since AnimateIn receives the opposite flag.
            bool exitLeft = previousIndex < newIndex;

            // One animate-out round per page stepped over, each followed by a 0.2 s wait when any
            // visualizer was active; jumping from page 1 to page 4 plays three rounds. Display
            // passes -1 as the previous page, so opening on page 2 also counts three rounds.
            int difference = Mathf.Abs(newIndex - previousIndex);
            for (int i = 0; i < difference; i++)
            {
                bool wait = false;

                for (int j = visualizers.Count - 1; j >= 0; j--)
                {
                    CardInfoCardVisualizer visualizer = visualizers[j];

                    if (visualizer.gameObject.activeSelf)
                    {
                        wait = true;
                        waitRoutines[j] = visualizer.AnimateOut(exitLeft);
                        OnHideCard(visualizer, card);
                    }
                }

                if (wait)
                    yield return new WaitForSeconds(0.2f);
            }

            if (swipeAudio != null)
            {
                swipeAudio.PlayRandom();
            }

            // Rebinds each visualizer to the level at its offset from the new index; offsets that
            // fall outside the list leave that visualizer deactivated.
            for (int i = visualizers.Count - 1; i >= 0; i--)
            {
                CardInfoCardVisualizer visualizer = visualizers[i];
                int localIndex = -surroundingCardCount + i;
                int collectionIndex = index + localIndex;

                visualizer.gameObject.SetActive(true);
                visualizer.Reset();

                if (collectionIndex >= 0 && collectionIndex < Count)
                {
                    Client.Cards.CollectionCard collectionCard = collectionCards[collectionIndex];
                    visualizer.Initialize(collectionCard);
                    OnDisplayCard(visualizer, collectionCard);
                }
                else
                {
                    visualizer.gameObject.SetActive(false);
                }

                visualizer.Display();
                visualizer.AnimateIn(!exitLeft);
            }

            EnableDrag();
        }

        /// <summary>
        /// Shrinks a leaving card to the unemphasized size over 0.14 s; DOKill first stops any
        /// scale tween still running on it.
        /// </summary>
        private void OnHideCard(CardInfoCardVisualizer visualizer, Client.Cards.CollectionCard card)
        {
            visualizer.transform.DOKill();
            visualizer.transform.DOScale(Vector3.one * unemphasizedCardSize, 0.14f);
        }

        /// <summary>
        /// Only the card whose level matches the current page (Level == Index + 1) tweens up to
        /// full size over 0.33 s; all others snap to unemphasizedCardSize without a tween.
        /// </summary>
        protected void OnDisplayCard(CardInfoCardVisualizer visualizer, Client.Cards.CollectionCard card)
        {
            if (card.Level != Index + 1)
            {
                visualizer.transform.localScale = Vector3.one * unemphasizedCardSize;
                return;
            }

            visualizer.transform.DOKill();
            visualizer.transform.DOScale(Vector3.one, 0.33f);
        }

        /// <summary>
        /// Requires card to be set. An index that is already chosen is kept, so a second Display
        /// without Reset stays on the same page.
        /// </summary>
        public void Display()
        {
            isDisplaying = true;

            collectionCards = GetCollection();

            if (index == -1)
            {
                index = CurrentCardLevelIndex;
            }

            pageSwipe.SetAmountOfPages(Count);
            pageSwipe.SetPage(Index, true);

            // Swipe feedback gets one single-unit page entry per level, matching the page count
            // given to PageSwipe.
            List<SwipeFeedback.PageInfo> pages = collectionCards.Select(list =>
            {
                return new SwipeFeedback.PageInfo(1);
            }).ToList();
            swipeFeedback.SetPages(pages, Index);

            // Passing -1 as the previous page forces the animated path even on the first show.
            AnimatePageIn(-1, Index);
        }

        /// <summary>
        /// Builds levels 1 to 5 of card from its template, ordered by level; returns an empty list
        /// when no card is set.
        /// </summary>
        public List<Client.Cards.CollectionCard> GetCollection()
        {
            List<Client.Cards.CollectionCard> list = new List<Client.Cards.CollectionCard>();

            if (card == null)
                return list;

            for (int i = 1; i < 6; i++)
                list.Add(card.CardTemplate.GetCollectionCard(i));

            list.Sort(Configs.Cards.CardElement.Level);
            return list;
        }

        /// <summary>
        /// Instantiates CardVisualsCountMax inactive visualizers under cardsRoot at fixed x offsets
        /// and routes their clicks to OnCardClicked; called once from OnWindowInitialized.
        /// </summary>
        private void CreateVisualizerGrid()
        {
            for (int i = 0; i < CardVisualsCountMax; i++)
            {
                int localIndex = -surroundingCardCount + i;
                GameObject prefab = Instantiate(prefabObject, cardsRoot);
                prefab.transform.localScale = Vector3.one;
                prefab.transform.localPosition = new Vector3(localIndex * spacing, 0, 0);
                prefab.SetActive(false);

                CardInfoCardVisualizer visualizer = prefab.GetComponent<CardInfoCardVisualizer>();
                visualizer.Create();
                visualizers.Add(visualizer);

                visualizer.OnCardClickedEvent += OnCardClicked;
            }
        }

        /// <summary>
        /// Clicks are ignored while PageSwipe is deactivated, which holds during a page animation.
        /// The clicked card is found by reference in collectionCards and becomes the new page,
        /// animated and with the page-change event emitted.
        /// </summary>
        private void OnCardClicked(CardVisuals cardVisuals, Client.Cards.CollectionCard card, PointerEventData pointerEventData)
        {
            if (!pageSwipe.Activated)
                return;

            int collectionIndex = -1;

            for (int i = 0; i < collectionCards.Count; i++)
            {
                if (collectionCards[i] == card)
                {
                    collectionIndex = i;
                    break;
                }
            }

            if (collectionIndex == -1)
            {
                Debug.LogErrorFormat("Clicked on card with invalid index, can't navigate to it.");
                return;
            }

            GoToIndex(collectionIndex, false, true, true);
        }

        /// <summary>
        /// Moves the focused visualizer's visuals under parent and remembers that visualizer for
        /// ResetFocusedCardParent.
        /// </summary>
        public void SetFocusedCardParent(Transform parent)
        {
            focusedCardVisualizer.SetVisualsParent(parent);
            reparentedCardVisualizer = focusedCardVisualizer;
        }

        /// <summary>
        /// Does nothing when no visuals are currently reparented.
        /// </summary>
        public void ResetFocusedCardParent()
        {
            if (reparentedCardVisualizer != null)
            {
                reparentedCardVisualizer.ResetVisualsParent();
                reparentedCardVisualizer = null;
            }
        }
    }
}
