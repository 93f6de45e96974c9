/*
 * Drives a collection card in the deck editor through three states: available and draggable;
 * picked up, with the background placeholder shown and the card greyed; and in the deck, greyed
 * with a fading-in banner. The serialized direction chooses which drag event of cardVisuals is
 * used: OnBeginDragEvent for Vertical, OnBeginDragDownEvent otherwise. Every subscribe and
 * unsubscribe follows that choice. An accepted drag unsubscribes itself and is forwarded through
 * this class's OnBeginDragEvent. ReturnCard or SetInDeckVisuals then settles the card.
 */
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Windows;
using DG.Tweening;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class DeckEditCollectionCard : CollectionCardVisualizer
    {
        [SerializeField] private GameObject background;
        [SerializeField] private CanvasGroup inDeckSign;
        [SerializeField] private DeckEditWindow.Directions direction;

        public event Action<CardVisuals, PointerEventData> OnBeginDragEvent;

        private DeckTemplate deckTemplate;

        /// <summary>
        /// A null deck makes OnDisplay treat every card as not in the deck.
        /// </summary>
        public void SetDeck(DeckTemplate deckTemplate)
        {
            this.deckTemplate = deckTemplate;
        }

        protected override void OnReset()
        {
            base.OnReset();
            // Drops outside subscribers so a reused card does not notify listeners from its
            // previous use.
            OnBeginDragEvent = null;
            MouseOverPop = false;
            if (direction == DeckEditWindow.Directions.Vertical)
            {
                cardVisuals.OnBeginDragEvent -= OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent -= OnBeginCardDrag;
            }
        }

        private void HideBanner()
        {
            // The banner is deactivated only after the 0.2 s fade-out finishes.
            inDeckSign.DOFade(0f, .2f).OnComplete(() => inDeckSign.gameObject.SetActive(false));
        }

        private void SetCardAvailableOnReturnVisuals()
        {
            // Subscribes without removing first. The drag handler removes itself when a drag
            // starts, so one drag followed by one return leaves a single subscription.
            cardVisuals.gameObject.SetActive(true);
            cardVisuals.SetAvailableGraphics(true);
            cardVisuals.transform.localScale = Vector3.one;
            background.SetActive(false);
            MouseOverPop = true;
            if (direction == DeckEditWindow.Directions.Vertical)
            {
                cardVisuals.OnBeginDragEvent += OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent += OnBeginCardDrag;
            }
        }

        public void ReturnCard()
        {
            HideBanner();
            SetCardAvailableOnReturnVisuals();
            cardVisuals.SetAlpha(0f, 0.1f);
            cardVisuals.SetAlpha(1f, 0.15f);
        }

        public void ReturnCard(CardVisuals animationVisuals)
        {
            // Saves the animation card's local pose and its parent's rotation so they can be
            // restored after the target is measured.
            Transform parentTransform = animationVisuals.transform.parent;
            Vector3 localPos = animationVisuals.transform.localPosition;
            Vector3 localScale = animationVisuals.transform.localScale;
            Quaternion parentRotation = animationVisuals.transform.parent.rotation;

            // The card is placed at the slot's origin, then reparented back with world position
            // kept while the parent is unrotated. This yields the slot's position and scale in the
            // parent's unrotated local space, and those values become the animation target.
            animationVisuals.transform.SetParent(cardVisualsSubPrefab.transform, false);
            animationVisuals.transform.localPosition = Vector3.zero;
            animationVisuals.transform.localScale = Vector3.one;

            parentTransform.rotation = Quaternion.identity;

            animationVisuals.transform.SetParent(parentTransform, true);
            parentTransform.rotation = parentRotation;

            Vector3 animationPosition = animationVisuals.transform.localPosition;
            // Puts the card back where it was, so AnimateTo moves it from its dragged pose to the
            // measured slot pose over 0.2 s.
            animationVisuals.transform.localPosition = localPos;
            Vector3 animationScale = animationVisuals.transform.localScale;
            animationVisuals.transform.localScale = localScale;
            animationVisuals.AnimateTo(0.2f, null, animationPosition, animationScale, false, CardVisuals.Size.None, -1f, Ease.OutQuad, false);

            HideBanner();
            // Waits the same 0.2 s as the move, then hands the animation card back to the visuals
            // manager and shows the real card in its place.
            Routine.WaitForSeconds(0.2f, () =>
            {
                animationVisuals.transform.SetParent(cardVisualsSubPrefab.transform);
                visualsManager.Reference.ReleaseCardVisuals(animationVisuals);
                SetCardAvailableOnReturnVisuals();
            });
        }

        protected override void OnDisplay()
        {
            base.OnDisplay();

            background.gameObject.SetActive(false);
            bool isInDeck = deckTemplate != null && deckTemplate.CardIds.Contains(Item.CardTemplate.Id);
            cardVisuals.SetAvailableGraphics(!isInDeck);
            inDeckSign.gameObject.SetActive(isInDeck);

            // In-deck cards return before any drag subscription, so they cannot be dragged out of
            // the collection.
            if (isInDeck)
            {
                MouseOverPop = false;
                inDeckSign.alpha = 1f;
                return;
            }

            MouseOverPop = true;
            if (direction == DeckEditWindow.Directions.Vertical)
            {
                // Removing before adding keeps repeated displays from stacking the same handler.
                cardVisuals.OnBeginDragEvent -= OnBeginCardDrag;
                cardVisuals.OnBeginDragEvent += OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent -= OnBeginCardDrag;
                cardVisuals.OnBeginDragDownEvent += OnBeginCardDrag;
            }
        }

        private void OnBeginCardDrag(CardVisuals visuals, PointerEventData eventData)
        {
            // Only pointer ids -1, 0 and 1 pass, which are the left mouse button and the first two
            // touches; right (-2) and middle (-3) mouse drags are ignored.
            if (Math.Abs(eventData.pointerId) > 1)
            {
                return;
            }

            if (direction == DeckEditWindow.Directions.Vertical)
            {
                // Unsubscribes at once, so further drags on this card are ignored until a return
                // resubscribes.
                cardVisuals.OnBeginDragEvent -= OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent -= OnBeginCardDrag;
            }

            background.SetActive(true);
            cardVisuals.SetAvailableGraphics(false);

            if (OnBeginDragEvent != null)
            {
                OnBeginDragEvent(visuals, eventData);
            }
        }

        public void SetInDeckVisuals()
        {
            MouseOverPop = false;
            if (direction == DeckEditWindow.Directions.Vertical)
            {
                cardVisuals.OnBeginDragEvent -= OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent -= OnBeginCardDrag;
            }
            cardVisuals.gameObject.SetActive(true);
            cardVisuals.SetAvailableGraphics(false);
            // The background stays visible during the 0.2 s animation and is hidden when it
            // completes.
            cardVisuals.AnimateTo(0.2f, null, default(Vector3?), default(Vector3?), true, CardVisuals.Size.None, 1f, Ease.OutQuad, false).OnComplete(() => { background.gameObject.SetActive(false); });

            // Stops a pending HideBanner fade, whose callback would hide the sign again.
            inDeckSign.DOKill();
            inDeckSign.gameObject.SetActive(true);
            inDeckSign.alpha = 0f;
            inDeckSign.DOFade(1f, .2f);
            // From() animates the sign from local y 0 up to its current y.
            inDeckSign.transform.DOLocalMoveY(0f, .2f).From();
        }
    }
}
