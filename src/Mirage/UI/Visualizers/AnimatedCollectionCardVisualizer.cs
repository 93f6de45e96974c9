/*
 * Animates a collection card in and out of view by tilting a child transform and fading a canvas
 * group, and flags cards whose stored experience has changed since it was last seen. AnimateIn and
 * AnimateOut each start a 0.33-second rotation and return a routine of the same length, so callers
 * can wait for it. Show and OnDisplay both run the banner check, which reads and then overwrites a
 * per-card value in DataStorage. Release and reset hide both banners.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Visualizers
{
    public abstract class AnimatedCollectionCardVisualizer : DataVisualizer<CollectionCard>
    {
        private ServiceReference<ICardCollectionManager> collectionManager;

        [SerializeField] protected GameObject newBanner;
        [SerializeField] protected GameObject newCopiesBanner;
        [SerializeField] private TMP_Text newCopiesText;
        [SerializeField] private Transform animateChild;
        [SerializeField] private CanvasGroup canvasGroup;

        protected virtual bool showNewBanners               { get { return true; } }

        private bool isFadedOut;
        public bool IsFadedOut { get { return isFadedOut; } }

        public event Action<CardVisuals, CollectionCard, PointerEventData> OnCardClickedEvent;
        protected void DispatchOnCardClickedEvent(CardVisuals visuals, CollectionCard card, PointerEventData eventData)
        {
            OnCardClickedEvent.Dispatch(visuals, card, eventData);
        }

        public event Action<CardVisuals, CollectionCard, PointerEventData> OnCardRightClickedEvent;
        protected void DispatchOnRightClickedEvent(CardVisuals visuals, CollectionCard card, PointerEventData eventData)
        {
            OnCardRightClickedEvent.Dispatch(visuals, card, eventData);
        }

        protected override void OnCreate()
        {
            // adjusting the pivot of the parent transform breaks the layout,
            // so the child is moved back to its previous position instead

            var previousPosition = animateChild.GetChild(0).position;

            // Rotations in AnimateIn and AnimateOut turn animateChild about its own position, so
            // this puts that pivot at world x = 0. animateChild needs at least one child.
            var vectorPosition = animateChild.position;
            vectorPosition.x = 0;
            animateChild.position = vectorPosition;

            animateChild.GetChild(0).position = previousPosition;
        }

        public virtual Routine AnimateIn(bool left)
        {
            FadeIn();
            OnAnimateIn();
            
            // Any running tween is completed first and the angles are set to zero, so From()
            // always rotates from ±15 degrees back to exactly zero, even if an earlier animation
            // was cut short.
            animateChild.DOKill(true);
            animateChild.localEulerAngles = Vector3.zero;
            animateChild.DORotate(new Vector3(0, 0, left ? 15 : -15), 0.33f).From();

            return Routine.WaitForSeconds(0.33f);
        }

        public virtual Routine AnimateOut(bool left)
        {
            FadeOut();
            OnAnimateOut();

            animateChild.DOKill(true);
            // The angles are not reset here, so the card stays tilted by 15 degrees (positive z
            // when left is true) until AnimateIn zeroes them.
            animateChild.DORotate(new Vector3(0, 0, left ? 15 : -15), 0.33f);

            return Routine.WaitForSeconds(0.33f);
        }

        protected virtual void OnAnimateIn() {}
        protected virtual void OnAnimateOut() {}

        public void Show()
        {
            if (showNewBanners)
            {
                ShowNewBanner();
            }
        }

        public void FadeIn()
        {
            // The flag changes at once, not when the 0.24-second fade ends, and DOKill(true)
            // finishes any fade still running before the new one starts.
            isFadedOut = false;

            canvasGroup.DOKill(true);
            canvasGroup.DOFade(1, 0.24f);
        }

        public void FadeOut()
        {
            isFadedOut = true;

            canvasGroup.DOKill(true);
            canvasGroup.DOFade(0, 0.24f);
        }

        protected override void OnDisplay()
        {
            if (showNewBanners)
            {
                ShowNewBanner();
            }
        }

        private void ShowNewBanner()
        {
            var card = collectionManager.Reference.GetCard(Item.CardId);
            if (card == null) return;

            // -1 marks a card that was never recorded. The current value is stored right away, so
            // a later call compares against it and a banner shows only for a change since the last
            // check.
            var previousExperience = DataStorage<string>.GetData(card.CardId, -1);
            var currentExperience = card.CurrentExperience;

            DataStorage<string>.SetData(card.CardId, currentExperience);

            var showRegularBanner = previousExperience < 0;
            // For example, a stored value of 2 with a current value of 5 shows the copies banner
            // with the text +3. A stored -1 shows the regular banner, and a stored 5 with a
            // current 5 hides both.
            var showCopiesBanner = !showRegularBanner && previousExperience < currentExperience;

            if (newBanner != null)
            {
                newBanner.SetActive(showRegularBanner);
            }

            if (newCopiesBanner != null)
            {
                newCopiesBanner.SetActive(showCopiesBanner);
            }

            if (showCopiesBanner && newCopiesText != null)
            {
                newCopiesText.text = string.Format("+{0}", currentExperience - previousExperience);
            }
        }

        /// <summary>
        /// Both banners are optional, hence the null checks, and release and reset clear them the
        /// same way.
        /// </summary>
        protected override void OnRelease()
        {
            if (newBanner != null)
            {
                newBanner.SetActive(false);
            }

            if (newCopiesBanner != null)
            {
                newCopiesBanner.SetActive(false);
            }
        }

        protected override void OnReset()
        {
            if (newBanner != null)
            {
                newBanner.SetActive(false);
            }

            if (newCopiesBanner != null)
            {
                newCopiesBanner.SetActive(false);
            }
        }
    }
}
