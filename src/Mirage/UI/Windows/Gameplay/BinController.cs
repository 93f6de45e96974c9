/*
 * Manages the recycle bin shown during gameplay. When the local player starts dragging a card that
 * the game options allow to recycle, the bin animates in and its dropbox is resized toward the
 * pointer. Dropping a card there asks the game service to recycle it, then removes the card or
 * returns it to the hand. Availability is turned off after a drop and back on at each turn start,
 * and animator bools mirror the shown, open and available states. Controller must be assigned
 * before window initialization, because initialization subscribes to its drag pointer.
 */
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
public class BinController : MonoBehaviour, IOnWindowInitialized
{
    /// <summary>
    /// Raised by SetAvailable with the resulting availability and the enabled flag.
    /// </summary>
    public event System.Action<bool, bool> OnAvailabilityChange;

    [SerializeField] private CardVisualsDropbox dropbox = null;
    [SerializeField] private Transform cardAnchor = null;

    [SerializeField] private Animator binAnimator = null;
    [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string availableBool = null;
    [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string shownBool = null;
    [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string openBool = null;
    [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string insertCardTrigger = null;
    [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string extractCardBool = null;

    [SerializeField] private AudioGroup enterAudio = null;
    [SerializeField] private AudioGroup dropAudio = null;

    private ServiceReference<IGameService> gameService = "gameService";

    PlayerCardVisualsController controller;
    private bool available;

    RectTransform dropboxRectTransform;
    /// <summary>
    /// Read once at window initialization; Show uses it as the upper bound when narrowing the
    /// dropbox toward the pointer.
    /// </summary>
    float originalDropboxWidth;

    /// <summary>
    /// When non-null, CardRecycled results wait for this routine to end before the result queue
    /// continues.
    /// </summary>
    private Routine recycleRoutine;

    /// <summary>
    /// Checked on drag begin and folded into SetAvailable; while false the bin does not appear and
    /// is reported unavailable.
    /// </summary>
    private bool enabled = true;

    public CardVisualsDropbox Dropbox { get { return dropbox; } }
    public Transform CardAnchor { get { return cardAnchor; } }
    public PlayerCardVisualsController Controller { get { return controller; } set { controller = value; } }
    public bool Enabled { get { return enabled; } set { enabled = value; } }

    public void OnWindowInitialized(Window window)
    {
        gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
        dropbox.OnItemDragEnter += OnItemDragEnter;
        dropbox.OnItemDragExit += OnItemDragExit;
        dropbox.OnDropEvent += OnCardDroppedInBin;
        controller.CardDragPointer.OnCardDragBegin += OnCardDragBegin;
        gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;

        dropboxRectTransform = dropbox.GetComponent<RectTransform>();
        originalDropboxWidth = dropboxRectTransform.sizeDelta.x;
    }

    private void OnDestroy()
    {
        gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
        gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
    }

    private void OnGameInitialized()
    {
        GameResultQueue queue = gameService.Reference.GameResultQueue;
        // Only recycles of cards owned by the local player reach OnCardRecycled; the dropbox stays
        // hidden until a drag shows it.
        queue.AddResultListener<CardRecycled>(OnCardRecycled, (CardRecycled result) => { return result.Card.Owner == gameService.Reference.LocalPlayer; });
        queue.AddResultListener<TurnStarted>(OnTurnStarted);
        dropbox.gameObject.SetActive(false);
    }

    private void OnTurnStarted(TurnStarted gameResult, System.Action finishTask)
    {
        // Holds the result queue for 0.1 seconds before letting it continue, while the bin becomes
        // available at once.
        Routine.WaitForSeconds(.1f, finishTask);
        SetAvailable(true);
    }

    private void OnCardRecycled(CardRecycled gameResult, System.Action finish)
    {
        // With no routine running the result completes immediately; otherwise completion is
        // chained to the routine's end.
        if(recycleRoutine == null)
        {
            finish();
            return;
        }

        recycleRoutine.OnEndedEvent += finish;
    }

    private void OnCardDragBegin(CardVisuals cardVisuals, PointerEventData pointerData)
    {
        if (!enabled)
            return;

        // Cards the game options refuse to recycle never show the bin, so they cannot be dropped
        // into it.
        if (!gameService.Reference.Options.CanRecycleCard(cardVisuals.Item as Card))
            return;

        Show(pointerData);
        // Subscribed per drag so Hide runs when this drag ends; OnCardDragEnd removes itself
        // afterwards.
        controller.CardDragPointer.OnCardDragEnd += OnCardDragEnd;
    }

    private void OnCardDragEnd(CardVisuals cardVisuals, bool played)
    {
        Hide();
        controller.CardDragPointer.OnCardDragEnd -= OnCardDragEnd;
    }

    private bool IsOwnedByMe(ICardResult gameResult)
    {
        return gameResult.Owner == gameService.Reference.LocalPlayer;
    }

    private void OnGameTerminated()
    {
        Hide();
        controller.CardDragPointer.OnCardDragEnd -= OnCardDragEnd;
    }

    private void OnItemDragEnter(PointerEventData eventData, CardVisuals cardVisuals)
    {
        if (enterAudio != null)
            enterAudio.PlayRandom();

        binAnimator.SetBool(openBool, true);
    }

    private void OnItemDragExit(PointerEventData eventData, CardVisuals cardVisuals)
    {
        binAnimator.SetBool(openBool, false);
    }

    public void Show(PointerEventData pointerData)
    {
        binAnimator.SetBool(shownBool, true);
        dropbox.gameObject.SetActive(true);

        Vector2 localPointer;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(dropboxRectTransform, pointerData.position, pointerData.pressEventCamera, out localPointer);
        // The width is the pointer's local x minus 100, capped at the original width and floored
        // at 88. Example with an original width of 400: pointer x 300 gives 200; x 150 gives 50,
        // which is raised to 88; x 600 gives 500, which is capped at 400.
        float width = Mathf.Max(Mathf.Min(originalDropboxWidth, localPointer.x - 100), 88);
        dropboxRectTransform.sizeDelta = new Vector2(width, dropboxRectTransform.sizeDelta.y);
    }

    public void Hide()
    {
        binAnimator.SetBool(shownBool, false);
        binAnimator.SetBool(openBool, false);
        // The animator bools are cleared at once, but the dropbox object is deactivated one frame
        // later.
        Routine.WaitForNumberOfFrames(1, () =>
        {
            dropbox.gameObject.SetActive(false);
        });
    }

    public void InsertCard()
    {
        binAnimator.SetTrigger(insertCardTrigger); 
    }

    public void ShowExtractCard()
    {
        binAnimator.SetBool(extractCardBool, true);
    }

    public void HideExtractCard()
    {
        binAnimator.SetBool(extractCardBool, false);
    }

    private void OnCardDroppedInBin(PointerEventData eventData, CardVisuals visuals)
    {
        if (dropAudio != null)
            dropAudio.PlayRandom();

        Card card = visuals.Item as Card;
        // If the recycle fails, the card returns to the hand; if it succeeds, the card is removed
        // from the player's visuals. The status window tracks the promise.
        StatusWindow.Show(gameService.Reference.RecycleCard(card).Catch((Exception exc) =>
        {
            controller.HandVisualsController.PutBackInHand(visuals);
        }).Then(() =>
        {
            controller.RemoveCard(visuals);
        }), false, 3f, true);
        // Runs as soon as the request is issued, without waiting for its outcome. The bin
        // therefore reports unavailable from the drop until OnTurnStarted sets it available again.
        SetAvailable(false); 
    }

    public void SetAvailable(bool available)
    {
        // The parameter is combined with enabled, so a disabled bin is always reported
        // unavailable.
        available = available && enabled;

        binAnimator.SetBool(availableBool, available);
        // The event fires on a real change, and on every call while disabled. Example: with
        // enabled false, SetAvailable(true) dispatches (false, false) each time it is called.
        if(this.available != available ||
            !enabled)
        {
            OnAvailabilityChange.Dispatch(available, enabled);
            this.available = available;
        }
    }
}
}
