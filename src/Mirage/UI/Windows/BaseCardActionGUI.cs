/*
 * Manages a card action panel that a window shows for one selected card. When the window
 * initializes, the action button is wired to the subclass's click handler. Initialize then resets
 * the panel, stores the card and either fades the panel in or leaves it hidden, depending on the
 * subclass's ShouldBeDisplayed. Subclasses fill in the contents through UpdateDisplay and wrap
 * their action in StartAction and CompleteAction, which raise the public started and completed
 * events. Visibility comes from fading a CanvasGroup with DOTween and switching the GameObject on
 * or off.
 */
using System;
using DG.Tweening;
using Pelsara.Framework;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Windows.Collection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class BaseCardActionGUI : MonoBehaviour, IOnWindowInitialized
    {
        protected ServiceReference<IResourceService> resourceService = new ServiceReference<IResourceService>();
        protected ServiceReference<ICardCollectionManager> collectionManager = new ServiceReference<ICardCollectionManager>();

        [SerializeField]
        protected Image fuseBarFill;
        [SerializeField]
        protected Image wildcardBarFill;
        [SerializeField]
        protected TextMeshProUGUI fuseBarText;
        [SerializeField]
        protected float fuseBarWidth;
        [SerializeField]
        protected CanvasGroup actionButtonCanvasGroup;
        
        [SerializeField]
        protected Button actionButton;
        [SerializeField]
        protected ButtonHighlightSubPrefab highlightSubPrefab;

        [SerializeField]
        protected PopupCardActionCostGUI popupCardActionCostGUI;

        [SerializeField]
        protected CardInfoWindow cardInfoWindow;
        [SerializeField]
        protected CardFuseAnimatorController cardFuseAnimatorController;
        [SerializeField]
        protected CardInfoCollectionCarousel carousel;

        [SerializeField]
        private CanvasGroup canasGroup;

        /// <summary>
        /// Initialize sets this before ShouldBeDisplayed is read, so subclasses can decide
        /// visibility from the card.
        /// </summary>
        protected CollectionCard card;

        protected abstract bool ShouldBeDisplayed { get; }

        public event Action OnCardActionStarted;
        public event Action<bool> OnCardActionCompleted;

        protected abstract void OnClickOnActionButton();

        /// <summary>
        /// Until this runs, clicks on the action button reach no handler.
        /// </summary>
        public void OnWindowInitialized(Window window)
        {
            actionButton.onClick.AddListener(OnClickOnActionButton);

            highlightSubPrefab.Instantiate();
        }
        
        private void OnDestroy()
        {
            // This removes every onClick listener on the button, including any added outside this
            // class.
            actionButton.onClick.RemoveAllListeners();
        }

        public void Initialize(CollectionCard targetCard)
        {
            // Clear leaves the object inactive at alpha 0, so ToggleActivation(true) always starts
            // a fresh fade from zero.
            Clear();

            card = targetCard;

            ToggleActivation(ShouldBeDisplayed);

            if (!ShouldBeDisplayed)
            {
                return;
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Each branch acts only on a change of state or a running fade, so repeated calls on a
        /// settled panel start no extra fades.
        /// </summary>
        protected void ToggleActivation(bool shouldBeDisplayed)
        {
            if (shouldBeDisplayed)
            {
                // DOKill is evaluated only when the object is already active, and it returns how
                // many tweens it stopped. A killed fade-out never reaches its OnComplete, so the
                // object stays active.
                if (!gameObject.activeSelf || canasGroup.DOKill() > 0)
                {
                    gameObject.SetActive(true);
                    canasGroup.DOFade(1, 0.5f);
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    // The object stays active until the half-second fade ends; calling with true
                    // before then stops this fade and fades back in.
                    canasGroup.DOFade(0, 0.5f)
                        .OnComplete(() => gameObject.SetActive(false));
                }
            }

        }

        protected virtual void Clear()
        {
            // Stops any running fade, including a pending fade-out whose callback would otherwise
            // deactivate the object later.
            canasGroup.DOKill();
            canasGroup.alpha = 0f;
            gameObject.SetActive(false);
        }

        protected virtual void UpdateDisplay()
        {
            // Only the action button group is faded in here; overrides add the card-specific
            // content.
            actionButtonCanvasGroup.DOFade(1f, 0.5f);
        }

        protected void StartAction()
        {
            // With no subscribers nothing is raised.
            if (OnCardActionStarted != null)
            {
                OnCardActionStarted();
            }
        }

        /// <summary>
        /// The success flag is passed to subscribers unchanged.
        /// </summary>
        protected void CompleteAction(bool success)
        {
            if (OnCardActionCompleted != null)
            {
                OnCardActionCompleted(success);
            }
        }
    }
}
