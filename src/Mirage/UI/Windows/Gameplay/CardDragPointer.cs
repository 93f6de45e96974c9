/*
 * Drives a card dragged out of the local player's hand. A pointer object follows the mouse or
 * touch, the card animates to it and tilts as it moves, and dropboxes for the field and the bin
 * record which zone the card is over. On release the card goes back into the hand at the pointer's
 * x, is played on the field through the chosen drag visualization, or is left to the bin's own
 * drop handling. StartDrag adds every drag subscription and DragCleanup removes them. The end of
 * the local turn, a turn timeout, the start of the result queue, a focus change or a pause cancels
 * the drag.
 */
using DG.Tweening;
using Promises;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Enums;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
public class CardDragPointer : MonoBehaviour, IOnWindowInitialized
{
    private const string NOT_ENOUGH_MANA = "not-enough-mana";
    private const string NO_TARGET = "no-target";

    /// <summary>
    /// Begin carries the pointer data; end carries the card and a played flag, which is true after
    /// a release and false after a cancel.
    /// </summary>
    public event Action<CardVisuals, PointerEventData> OnCardDragBegin;
    public event Action<CardVisuals, bool> OnCardDragEnd;

    /// <summary>
    /// Active only during a drag, so it registers the card entering and leaving the field.
    /// </summary>
    [SerializeField] private CardVisualsDropbox fieldDropBox = null;

    [SerializeField] private TargetCardDragVisualization unitCardDrag = null;
    [SerializeField] private NonTargetSpellDragVisualization nonTargetSpellDrag = null;

    /// <summary>
    /// SmoothDamp time for the lagging position that drives the tilt; larger values let the lag,
    /// and therefore the tilt, build up more and last longer.
    /// </summary>
    [SerializeField] private float pointerRotationSmoothness = .1f;
    [SerializeField] private float mobilePointerVerticalOffset = 20;
    [SerializeField] private float desktopPointerVerticalOffset = 0; 

    [SerializeField] private AudioGroup pickCardAudio = null;
    [SerializeField] private AudioGroup playCardAudio = null;

    PlayerCardVisualsController controller;
    public PlayerCardVisualsController Controller { get { return controller; } set { controller = value; } }

    private ServiceReference<IGameService> gameService = "gameService";
    private ServiceReference<TimerService> timerService = "timerService";
    private ServiceReference<IWindowService> windowService = "windowService";
    private ServiceReference<IGrid> grid = "grid";
    private ServiceReference<GameplayMessageService> messageService = "messageService";
    private ServiceReference<ILocalizationService> localizationService = "localizationService";

    private GameResultQueue resultQueue { get { return gameService.Reference.GameResultQueue; } }
    

    private CardVisuals draggedCard;
    private ICardDragVisualization cardDragVisualization;
    
    /// <summary>
    /// Zone the card was last reported over; it chooses the action on release and is reset to Hand
    /// at each drag start.
    /// </summary>
    private CardDragPointer.DragOver currentDragOver;

    private RectTransform rectTransform;
    private RectTransform parentRectTransform;

    private Vector3 pointerSmoothPosition;
    private Vector3 smoothPointerVelocity;

    /// <summary>
    /// With no touches this is a default Touch whose radius is zero, so only the vertical offset
    /// applies.
    /// </summary>
    private Touch CurrentTouch { get { return Input.touchCount > 0 ? Input.GetTouch(0) : new Touch(); } }

    private Routine cardPhysicsUpdate;

    private float pointerVerticalOffset;

    public void OnWindowInitialized(Window window)
    {
        // The offset is chosen once per window by platform and raises the pointer by that many
        // screen units.
        if(windowService.Reference.GetPlatformID() == Pelsara.Framework.UserInterface.PlatformID.Mobile)
        {
            pointerVerticalOffset = mobilePointerVerticalOffset;
        }
        else
        {
            pointerVerticalOffset = desktopPointerVerticalOffset;
        }

        rectTransform = GetComponent<RectTransform>();
        parentRectTransform = transform.parent.GetComponent<RectTransform>();

        fieldDropBox.gameObject.SetActive(false);
        gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
        gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
    }

    private void OnDestroy()
    {
        gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
        gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
    }

    private void OnGameInitialized()
    {
        gameService.Reference.OnLocalPlayerEndTurnEvent += OnLocalPlayerEndTurn;
        timerService.Reference.LocalPlayerTimerEnded += OnLocalPlayerTimedOut;
        // Only the local player's own turn end cancels a drag.
        gameService.Reference.GameResultQueue.AddResultListener<TurnEnded>(OnTurnEnded, (TurnEnded result) => { return result.Player == gameService.Reference.LocalPlayer; });
    }

    private void OnGameTerminated()
    {
        gameService.Reference.OnLocalPlayerEndTurnEvent -= OnLocalPlayerEndTurn;
        timerService.Reference.LocalPlayerTimerEnded -= OnLocalPlayerTimedOut;
    }

    private void OnTurnEnded(TurnEnded gameResult)
    {
        CancelDrag();
    }

    private void OnLocalPlayerTimedOut()
    {
        CancelDrag();
    }

    private void OnLocalPlayerEndTurn()
    {
        CancelDrag();
    }

    public void StartDrag(CardVisuals visuals, PointerEventData pointerData)
    {
        if (pickCardAudio != null)
            pickCardAudio.PlayRandom();

        draggedCard = visuals;
        Vector3 dragPos = GetPointerPosition();
        SetPointerPosition(dragPos);
        // Starting the smoothed position at the pointer's current position gives zero initial
        // velocity, so the card does not jerk into a tilt on the first frame.
        pointerSmoothPosition = transform.position; 

        AnimateToTransform(visuals);

        Card card = visuals.Item as Card;
        // Cards without a target use the non-target spell visualization, which also receives the
        // card's visuals; targeted cards use the unit visualization.
        if (!card.NeedsTarget())
        {
            cardDragVisualization = nonTargetSpellDrag;
            nonTargetSpellDrag.SetCardDragVisuals(card.Visuals);
        }
        else
        {
            cardDragVisualization = unitCardDrag;
        }
        cardDragVisualization.OnBeginDrag(dragPos, visuals);

        visuals.OnDragEvent += OnCardDragEvent;
        visuals.OnPointerUpEvent += OnCardEndDragEvent;

        controller.BinController.Dropbox.OnItemDragEnter += OnBinDropboxEnter;
        controller.BinController.Dropbox.OnItemDragExit += OnBinDropboxExit;
        
        fieldDropBox.gameObject.SetActive(true);
        fieldDropBox.OnItemDragEnter += OnFieldDropboxEnter;
        fieldDropBox.OnItemDragExit += OnFieldDropboxExit;

        // If the result queue starts while a drag is in progress, the drag is cancelled.
        resultQueue.AddResultListener<ResultQueueStarted>(OnResultQueueStarted);
        cardPhysicsUpdate = Routine.Update(this, UpdateCardPhysics);

        // The bin listens to this event to decide whether to show itself.
        DispatchOnCardDragBegin(pointerData);
        currentDragOver = DragOver.Hand;
    }

    public void AnimateToTransform(CardVisuals visuals)
    {
        // Moves the card to the pointer over 0.2 seconds, offset 520 units up, scaled to 1.3 and
        // using the big card size.
        visuals.AnimateTo(.2f, transform, Vector3.up * 520, Vector3.one * 1.3f, false, CardVisuals.Size.Big, -1, Ease.OutQuad);
    }

    private void OnCardDragEvent(CardVisuals visuals, PointerEventData pointerData)
    {
        Vector3 dragPos = GetPointerPosition();
        SetPointerPosition(dragPos);
        cardDragVisualization.OnDrag(dragPos, draggedCard);
    }

    private void SetPointerPosition(Vector3 dragPosition)
    {
        float horizontalClamp = Screen.height * .16f;
        // Keeps x within a margin of 16% of the screen height from both edges. Example at
        // 1920x1080: the margin is 172.8, so x is clamped to 172.8 through 1747.2.
        dragPosition.x = Mathf.Clamp(dragPosition.x, horizontalClamp, Screen.width - horizontalClamp);
        
        Vector3 worldPos = GetPointerWorldPosition(dragPosition);

        transform.position = worldPos;
    }

    private Vector3 GetPointerWorldPosition(Vector3 dragPosition)
    {
        Vector3 worldPos;
        // Projects the screen point onto the parent rect's plane through the UI camera, so the
        // pointer stays on the canvas plane.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRectTransform, dragPosition, windowService.Reference.UICamera, out worldPos);

        return worldPos; 
    }

    private void OnApplicationPause()
    {
        if (draggedCard != null)
            OnCardEndDragEvent(draggedCard, null);
    }

    private void OnCardEndDragEvent(CardVisuals visuals, PointerEventData pointerData)
    {
        switch(currentDragOver)
        {
            case DragOver.Hand:
                {
                    //set the position equal to the dragged position
                    Vector3 pos = GetPointerPosition();
                    // Only the world x is kept, so the card re-enters the hand near where it was
                    // released.
                    float xPos = GetPointerWorldPosition(pos).x;
                    controller.HandVisualsController.PutBackInHand(visuals, xPos);
                }
                break;
            case DragOver.Field:
                {
                    StatusWindow.Show(DropCardOnField(visuals), false, 5f, true);
                }
                break;
        }

        // Dispatch must come before DragCleanup, because cleanup clears draggedCard, which the
        // event passes on.
        DispatchOnCardDragEnd(true);
        DragCleanup();
        cardDragVisualization.Cancel();
    }

    public IPromise DropCardOnField(CardVisuals visuals)
    {
        // On failure the card is put back in the hand; on success the play sound runs and the card
        // is removed from the player's visuals. The promise is returned so a status window can
        // track it.
        return cardDragVisualization.PlayCard(visuals).Catch((Exception exc) =>
        {
            controller.HandVisualsController.PutBackInHand(visuals);
        }).Then(() =>
        {
            if (playCardAudio != null)
                playCardAudio.PlayRandom();

            controller.RemoveCard(visuals);
        });
    }

    private void DragCleanup()
    {
        // Undoes every subscription StartDrag added and hides the field dropbox. draggedCard is
        // null afterwards, which is how CancelDrag ignores later calls.
        cardPhysicsUpdate.Stop();

        draggedCard.OnDragEvent -= OnCardDragEvent;
        draggedCard.OnPointerUpEvent -= OnCardEndDragEvent;

        draggedCard = null;

        controller.BinController.Dropbox.OnItemDragEnter -= OnBinDropboxEnter;
        controller.BinController.Dropbox.OnItemDragExit -= OnBinDropboxExit;


        fieldDropBox.OnItemDragEnter -= OnFieldDropboxEnter;
        fieldDropBox.OnItemDragExit -= OnFieldDropboxExit;
        fieldDropBox.gameObject.SetActive(false);

        resultQueue.RemoveResultListener<ResultQueueStarted>(OnResultQueueStarted);
    }

    private void UpdateCardPhysics()
    {
        // The smoothed position lags behind the pointer, and their difference stands in for
        // velocity. Example: a lag of 2 on x gives a yaw of -24 and a roll of 10 degrees. When the
        // pointer stops, the lag decays and the card levels out.
        pointerSmoothPosition = Vector3.SmoothDamp(pointerSmoothPosition, transform.position, ref smoothPointerVelocity, pointerRotationSmoothness);

        Vector3 velocity = transform.position - pointerSmoothPosition;

        transform.rotation = Quaternion.Euler(new Vector3(velocity.y * 15, -velocity.x * 12, velocity.x * 5));
    }

    private void OnBinDropboxEnter(PointerEventData eventData, CardVisuals cardVisuals)
    {
        currentDragOver = DragOver.Bin;
        // Over the bin, the card animates to the bin's card anchor at 0.7 scale.
        cardVisuals.AnimateTo(.2f, controller.BinController.CardAnchor, null, Vector3.one * .7f, false, CardVisuals.Size.None, -1, Ease.OutQuad);

    }

    private void OnBinDropboxExit(PointerEventData eventData, CardVisuals cardVisuals)
    {
        currentDragOver = DragOver.Hand;
        // Leaving the bin sends the card back to the pointer at the drag scale.
        AnimateToTransform(cardVisuals);
    }

    private void OnFieldDropboxEnter(PointerEventData eventData, CardVisuals cardVisuals)
    {
        currentDragOver = DragOver.Field;
        Card card = (Card)cardVisuals.Item;
        // An unplayable card cancels the drag as soon as it enters the field. A mana shortfall
        // shows the message formatted with the card's cost; any other reason shows the no-target
        // message.
        if (!card.IsCardPlayable())
        {
            if (card.ManaCost > gameService.Reference.LocalPlayer.CurrentMana)
            {
                messageService.Reference.Show(string.Format(localizationService.Reference.GetString(NOT_ENOUGH_MANA), card.ManaCost));
            }
            else
            {
                messageService.Reference.Show(NO_TARGET, true);
            }
            CancelDrag();
            return;
        }
        cardDragVisualization.OnFieldEnter(cardVisuals);
    }

    private void OnFieldDropboxExit(PointerEventData eventData, CardVisuals cardVisuals)
    {
        currentDragOver = DragOver.Hand;

        cardDragVisualization.OnFieldExit(this, cardVisuals);

    }

    private void OnResultQueueStarted(ResultQueueStarted gameResult)
    {
        CancelDrag();
    }

    public void CancelDrag()
    {
        // Repeated cancels, such as a turn end followed by a timeout, do nothing once the drag has
        // been cleaned up.
        if (draggedCard == null)
            return;

        // Order matters: the end event needs draggedCard, which DragCleanup clears.
        controller.HandVisualsController.PutBackInHand(draggedCard);
        DispatchOnCardDragEnd(false);
        cardDragVisualization.Cancel();
        DragCleanup();
    }

    private Vector3 GetPointerPosition()
    {
        Touch touch = CurrentTouch;

        Vector3 pos = Input.mousePosition;
        if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            pos = Input.mousePosition;

        // The pointer is raised by the touch radius plus the platform offset. Example on mobile
        // with an offset of 20 and a touch radius of 30: the pointer sits 50 units above the
        // touch.
        pos += Vector3.up * (touch.radius + pointerVerticalOffset);

        return pos;
    }

    /// <summary>
    /// Both focus changes and pauses end any drag by returning the card to the hand.
    /// </summary>
    private void OnApplicationFocus(bool paused)
    {
        if (draggedCard != null)
            CancelDrag();
    }
    private void OnApplicationPause(bool paused)
    {
        if (draggedCard != null)
            CancelDrag();
    }

    private void DispatchOnCardDragBegin(PointerEventData pointerData)
    {
        OnCardDragBegin.Dispatch(draggedCard, pointerData);
    }

    private void DispatchOnCardDragEnd(bool played)
    {
        OnCardDragEnd.Dispatch(draggedCard, played);
    }

    /// <summary>
    /// Zone the dragged card is currently over; releasing over Bin takes no action in this class.
    /// </summary>
    private enum DragOver
    {
        Hand,
        Field,
        Bin
    }
}
}
