/*
 * Manages the local player's hand of card visuals. It lays the cards out in a centred row, fades
 * and highlights the hand when the player may act, and routes each card press to either a drag or
 * a preview. Lifecycle, turn, timer and result-queue events update two flags, playersTurn and
 * playerHasTime. The hand is activated only while both are set, and the timer path also waits for
 * result playback to finish. cardsInHand is the ordered list that ReorderCards lays out; removal,
 * drag, discard and put-back all edit it and then reorder. A single pointer id is tracked so only
 * one press is handled at a time.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Pelsara.Framework.Localization;


namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class HandVisualsController : MonoBehaviour, IOnWindowInitialized
    {
        [SerializeField]
        private float cardSizeInHand = 0.6f;

        [SerializeField]
		private Transform handAnchor;
		[SerializeField]
		private CanvasGroup canvasGroup;
		[SerializeField]
		private RectTransform cardDisplayAnchor;

        [SerializeField]
        private Vector3 binDisabledPosition;
        [SerializeField]
        private Vector3 binAvailablePosition;
        [SerializeField]
        private float binAvailableScale;

        private ServiceReference<IGameService> gameService;
		private ServiceReference<TimerService> timerService;
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<GameplayMessageService> messageService;

        /// <summary>
        /// Supplies the bin, the drag pointer and card removal; it has to be assigned through
        /// Controller before OnWindowInitialized, which subscribes to its bin.
        /// </summary>
        private PlayerCardVisualsController controller;

        const string NOT_YOUR_TURN = "not-your-turn";
        const string WAIT_FOR_ACTIONS = "wait-for-actions";
        /// <summary>
        /// Sentinel meaning no pointer currently owns the hand.
        /// </summary>
        const int POINTER_NULL = -999;

        private List<CardVisuals> cardsInHand = new List<CardVisuals>();
        private int currentPointer = POINTER_NULL;
        private bool isHandActive = true;
        /// <summary>
        /// Horizontal distance between neighbouring card slots in handAnchor's local space.
        /// </summary>
        private float tileOffset = 265f;
        /// <summary>
        /// Slot of the most recently removed card, so PutBackInHand can reinsert it in the same
        /// place; -1 when no slot is pending.
        /// </summary>
        private int lastRemovedIndex = -1;

        /// <summary>
        /// Resting local position of handAnchor, captured at initialization and restored when the
        /// bin becomes unavailable.
        /// </summary>
        private Vector3 handPosition;

        private bool playersTurn;
        private bool playerHasTime;

        public PlayerCardVisualsController Controller { get=>controller; set=>controller = value; }

        public void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;

            controller.BinController.OnAvailabilityChange += OnBinAvailabilityChange;

            Service<ILocalizationService>.Instance.OnLanguageChangeEvent += OnLanguageChanged;

			handPosition = handAnchor.transform.localPosition;
        }

        private void OnDestroy()
        {
            gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent -= OnLanguageChanged;
        }


        private void OnLanguageChanged(ILocalizationService obj)
        {
            if (cardsInHand == null)
            {
                return;
            }
            for (int i = 0; i < cardsInHand.Count; i++)
            {
                CardVisuals visual = cardsInHand[i];
                // Re-displays every card in the hand after a language change.
                visual.Display();
            }
        }

        private void OnGameInitialized()
        {
            gameService.Reference.OnLocalPlayerEndTurnEvent += OnLocalPlayerEndTurn;

            timerService.Reference.LocalPlayerTimerEnded += OnLocalPlayerTimerEnded;
            timerService.Reference.LocalPlayerTimerStarted += OnLocalPlayerTimerExtended;
            timerService.Reference.LocalPlayerTimerExtended += OnLocalPlayerTimerExtended;

            GameResultQueue results = gameService.Reference.GameResultQueue;
            // Turn starts and discards are filtered to the local player, so other players' results
            // never reach these handlers.
            results.AddResultListener<ResultQueueFinished>(OnResultQueueFinished);
            results.AddResultListener<TurnStarted>(OnTurnStarted, IsPlayerMe);
            results.AddResultListener<CardDiscarded>(OnPlayerCardDiscarded, IsOwnedByMe);

            // Cards already in the local player's hand at game start are shown and laid out; the
            // hand then starts inactive until a turn begins.
            for (int i = 0; i < gameService.Reference.LocalPlayer.Hand.Count; i++)
            {
                AddNewCardFromDeck(visualsManager.Reference.GetPersistentCardVisuals(gameService.Reference.LocalPlayer.Hand[i]));
            }

            DeactivateHand();
        }

		private void OnGameTerminated()
		{
			gameService.Reference.OnLocalPlayerEndTurnEvent -= OnLocalPlayerEndTurn;

            timerService.Reference.LocalPlayerTimerEnded -= OnLocalPlayerTimerEnded;
            timerService.Reference.LocalPlayerTimerStarted -= OnLocalPlayerTimerExtended;
            timerService.Reference.LocalPlayerTimerExtended -= OnLocalPlayerTimerExtended;

			Cleanup();
		}

        private bool IsOwnedByMe(ICardResult gameResult)
        {
            return gameResult.Owner == gameService.Reference.LocalPlayer;
        }

        private bool IsPlayerMe(IPlayerResult gameResult)
        {
            return gameResult.Player == gameService.Reference.LocalPlayer;
        }

        private void OnResultQueueFinished(ResultQueueFinished gameResult)
        {
            // The hand is re-enabled only once queued results finish playing, and only if it is
            // still this player's turn with time left; a leftover pointer is cleared too.
            if (playersTurn && playerHasTime)
            {
                ActivateHand();
                currentPointer = POINTER_NULL;
            }
        }

        private void OnTurnStarted(TurnStarted gameResult, System.Action finishTask)
        {
            playersTurn = true;
            playerHasTime = true;

            // Holds the result queue for three seconds before signalling that the turn start is
            // done.
            Routine.WaitForSeconds(3, finishTask);
        }
        private void OnPlayerCardDiscarded(CardDiscarded gameResult, System.Action finishTask)
        {
            // A discarded card not found in cardsInHand, such as one removed for dragging, still
            // completes the task.
            CardVisuals cardInHandVisuals = cardsInHand.Find(visualCard => { return visualCard.Item == gameResult.Card; });
            if (cardInHandVisuals != null)
            {
                RemoveFromHand(cardInHandVisuals);
                controller.RemoveCard(cardInHandVisuals);
            }
            finishTask();
        }
        private void OnLocalPlayerEndTurn()
        {
            playersTurn = false;
            DeactivateHand();
        }

        private void OnLocalPlayerTimerEnded()
        {
            playerHasTime = false;
            DeactivateHand();
        }
        private void OnLocalPlayerTimerExtended()
        {
            playerHasTime = true;
            // Also handles the timer start. Reactivates only during the player's turn, with the
            // hand inactive and the result queue idle; otherwise OnResultQueueFinished activates
            // it later.
            if (playersTurn && !isHandActive && !gameService.Reference.GameResultQueue.IsPlaying)
            {
                ActivateHand();
            }
        }

        private void ActivateHand()
        {
            // Active means full opacity and highlighted cards, where DeactivateHand gives half
            // opacity and no highlight; highlights are set on LocalPlayer.Hand items, not on
            // cardsInHand.
            canvasGroup.DOFade(1, 0.25f);
            for (int i = 0; i < gameService.Reference.LocalPlayer.Hand.Count; i++)
            {
                    gameService.Reference.LocalPlayer.Hand[i].SetHighlightActive(true);
            }
            isHandActive = true;

            ReorderCards(null, 0.3f);
        }

        public void DeactivateHand()
        {
            canvasGroup.DOFade(0.5f, 0.25f);
            for (int i = 0; i < gameService.Reference.LocalPlayer.Hand.Count; i++)
            {
                    gameService.Reference.LocalPlayer.Hand[i].SetHighlightActive(false);
            }
            isHandActive = false;

            ReorderCards(null, 0.3f);
        }

        private void OnBinAvailabilityChange(bool available, bool enabled)
        {
            // Disabled bin moves the hand to binDisabledPosition, available bin to
            // binAvailablePosition, both at binAvailableScale; otherwise it returns to
            // handPosition at scale 1.
            if (!enabled)
            {
                handAnchor.transform.DOLocalMove(binDisabledPosition, 0.3f);
                handAnchor.transform.DOScale(binAvailableScale, 0.3f);
                return;
            }

            if (available)
            {
                handAnchor.transform.DOLocalMove(binAvailablePosition, 0.3f);
                handAnchor.transform.DOScale(binAvailableScale, 0.3f);
            }
            else
            {
                handAnchor.transform.DOLocalMove(handPosition, 0.3f);
                handAnchor.transform.DOScale(1, 0.3f);
            }
        }

        public void SetHighlightActive(int cardIndex, bool active)
        {
            // The highlight shows only during the player's own turn with time left, whatever
            // active is passed; the index addresses LocalPlayer.Hand, not cardsInHand.
            gameService.Reference.LocalPlayer.Hand[cardIndex].SetHighlightActive(active && playersTurn && playerHasTime);
        }

        public void DisplayCardAt(int cardIndex, RectTransform position)
        {
            CardVisuals cardAtIndex = cardsInHand[cardIndex];
            // Moves only this card, within 0.1s and at 1.3x scale; the other cards keep their
            // slots.
            cardAtIndex.AnimateTo(0.1f, position, Vector3.zero, Vector3.one * 1.3f, false, CardVisuals.Size.Big, -1, Ease.OutQuad);
        }

        /// <summary>
        /// Displays the element in a cardviewer panel that acts like a card go between
        /// </summary>
        private void DisplayCard(CardVisuals visuals, float yOffset=0f, float scale=1.3f)
        {
            // Keeps the card's current x relative to the display anchor, clamped to the anchor's
            // width: a 600-wide anchor limits x to -300..300, so a card at local x 420 previews at
            // 300.
            float constrainedLocalX = Mathf.Clamp(cardDisplayAnchor.transform.InverseTransformPoint(visuals.transform.position).x, -cardDisplayAnchor.rect.width / 2f, cardDisplayAnchor.rect.width/2f);
            visuals.AnimateTo(0.3f, cardDisplayAnchor, new Vector3(constrainedLocalX, yOffset, 0), Vector3.one * scale, false,
                CardVisuals.Size.Big, -1, Ease.OutQuad, true);
        }

        private void OnCardPointerDown(CardVisuals visuals, PointerEventData pointerData)
        {
            // Only the first pointer to press a card is tracked; presses from other pointers are
            // ignored until it is released or its drag ends.
            if (currentPointer != POINTER_NULL)
                return;

            currentPointer = pointerData.pointerId;

            // While the hand is active a press starts a drag; otherwise the card is only shown
            // enlarged as a preview.
            if (isHandActive)
            {
                BeginDrag(visuals, pointerData);
            }
            else
            {
                DisplayCard(visuals);
            }
        }

        private void OnCardDragEnd(CardVisuals visuals, PointerEventData pointerData)
        {
            if (pointerData.pointerId != currentPointer)
                return;

            currentPointer = POINTER_NULL;
        }

        private void OnCardPointerUp(CardVisuals visuals, PointerEventData pointerData)
        {
            if (pointerData.pointerId != currentPointer)
                return;

            currentPointer = POINTER_NULL;

            if (!isHandActive)
            {
                // When the hand is inactive, releasing lays the cards out again, sending a
                // previewed card back to its slot.
                ReorderCards();
            }
        }

        private void BeginDrag(CardVisuals visuals, PointerEventData pointerData)
        {
            // The dragged card leaves cardsInHand and loses its listeners, the rest close the gap,
            // and lastRemovedIndex remembers its slot.
            RemoveFromHand(visuals);

            DeactivateHand();

            controller.CardDragPointer.StartDrag(visuals, pointerData);

            // The done button's actions are made non-interactive while a card is being dragged.
            DoneButtonController.instance.ChangeButtonState(DoneButtonController.ButtonState.ActionsNonInteractive);
        }

        public void AddNewCardFromDeck(CardVisuals cardVisuals)
        {
            // A visual already in the hand is ignored, so repeated calls do not duplicate it.
            if (cardsInHand.Contains(cardVisuals))
                return;

            // Placed 800 units left of the anchor at hand size so the reorder in AddNewCard
            // animates it in from that side.
            cardVisuals.ShowAt(handAnchor, Vector3.left * 800f, cardSizeInHand, default, false, false, false,
                CardVisuals.Size.Small, 1);

            AddNewCard(cardVisuals);
        }

        public void AddNewCard(CardVisuals cardVisuals, float duration=0.5f)
        {
            // The card takes the last slot; ReorderCards then recentres the whole row.
            cardsInHand.Add(cardVisuals);

            (cardVisuals.Item as Card).SetHighlightActive(playersTurn && playerHasTime);

            ReorderCards(null, duration);

            AddCardListeners(cardVisuals);
            cardVisuals.Display();
        }

        public void RemoveFromHand(CardVisuals cardVisuals)
        {
            RemoveCardListeners(cardVisuals);

            // Listeners are removed even for a card not in the list; for such a card nothing else
            // changes.
            int oldCardIndex = cardsInHand.IndexOf(cardVisuals);

            if (oldCardIndex >= 0)
            {
                lastRemovedIndex = oldCardIndex;
                cardsInHand.RemoveAt(oldCardIndex);
                ReorderCards(null, 0.3f);
            }
        }

        public void PutBackInHand(CardVisuals cardVisuals, float? xPosition=null)
        {
            if (xPosition.HasValue)
            {
                cardsInHand.Add(cardVisuals);
                // The card's slot comes from sorting all cards by their current world x, not from
                // where it was taken.
                cardsInHand.Sort((x, y) => x.transform.position.x.CompareTo(y.transform.position.x));
            }
            else
            {
                // Precondition: a card must have been removed since the last put-back, because
                // List.Insert throws on the reset value -1.
                cardsInHand.Insert(lastRemovedIndex, cardVisuals);
                lastRemovedIndex = -1;
            }
            cardVisuals.SetAlpha(1.0f, 0.4f);

            if (playersTurn && playerHasTime)
            {
                ActivateHand();
            }
            // Frees the pointer so a new press can be tracked.
            currentPointer = POINTER_NULL;

            AddCardListeners(cardVisuals);
            ReorderCards(null, 0.3f);
            DoneButtonController.instance.UpdateButtonState();
        }

        public void ReorderCards(int? singleUpdateIndex = null, float duration = 0.3f)
        {
            // While results are playing, layout requests are skipped, not deferred;
            // ResumeHandActions only clears the flag and replays nothing.
            if (isGameResultPlaying)
            {
                return;
            }

            Vector3 position = Vector3.zero;
            // With no index every card is laid out; with an index only that slot moves, still
            // centred using the full count.
            for (int i = singleUpdateIndex == null ? 0 : singleUpdateIndex.Value, end = singleUpdateIndex == null ? cardsInHand.Count : singleUpdateIndex.Value + 1;
                i < end; i++)
            {
                // Centres the row on the anchor: with 3 cards and offset 265 the slots are -265, 0
                // and 265; with 2 they are -132.5 and 132.5.
                position.x = i*tileOffset - cardsInHand.Count/2f*tileOffset + tileOffset/2f;

                CardVisuals card = cardsInHand[i];
                card.Display();
                card.AnimateTo(duration, handAnchor, position, Vector3.one*cardSizeInHand, true,
                    CardVisuals.Size.Small, -1, Ease.OutQuad);
            }
        }

        private void OnCardPointerExit(CardVisuals visuals, PointerEventData arg2)
        {
        }

        private void OnCardPointerEnter(CardVisuals visuals, PointerEventData arg2)
        {
        }

        private void AddCardListeners(CardVisuals cardVisuals)
        {
            // Each handler is removed before being added, so repeated calls never subscribe it
            // twice; removing an absent handler does nothing.
            cardVisuals.OnPointerDownEvent -= OnCardPointerDown;
            cardVisuals.OnPointerDownEvent += OnCardPointerDown;

            cardVisuals.OnEndDragEvent -= OnCardDragEnd;
            cardVisuals.OnEndDragEvent += OnCardDragEnd;

            cardVisuals.OnPointerUpEvent -= OnCardPointerUp;
            cardVisuals.OnPointerUpEvent += OnCardPointerUp;

            cardVisuals.OnPointerEnterEvent -= OnCardPointerEnter;
            cardVisuals.OnPointerEnterEvent += OnCardPointerEnter;

            cardVisuals.OnPointerExitEvent -= OnCardPointerExit;
            cardVisuals.OnPointerExitEvent += OnCardPointerExit;
        }

        private void RemoveCardListeners(CardVisuals cardVisuals)
        {
            cardVisuals.OnPointerDownEvent -= OnCardPointerDown;
            cardVisuals.OnPointerUpEvent -= OnCardPointerUp;
            cardVisuals.OnEndDragEvent -= OnCardDragEnd;
            cardVisuals.OnPointerEnterEvent -= OnCardPointerEnter;
            cardVisuals.OnPointerExitEvent -= OnCardPointerExit;
        }
        
        
        private void Cleanup()
        {
            // Iterates backwards because RemoveFromHand shrinks the list.
            for (int i = cardsInHand.Count - 1; i >= 0; i--)
            {
                CardVisuals visuals = cardsInHand[i];
                RemoveFromHand(visuals);
            }
            cardsInHand.Clear();

            visualsManager.Reference.ReleaseAllCardVisuals();
        }

        /// <summary>
        /// Set by PauseHandActions and cleared by ResumeHandActions; while set, ReorderCards does
        /// nothing.
        /// </summary>
        private bool isGameResultPlaying = false;

        public void PauseHandActions()
        {
            isGameResultPlaying = true;
        }

        public void ResumeHandActions()
        {
            isGameResultPlaying = false;
        }  
    }
}
