/*
 * Moves a pointer object under the player's finger or mouse while a card is dragged, and re-raises
 * the drag as begin, drag and end events with the card attached. StartDrag stores the card, snaps
 * the pointer, and attaches the card visuals to it through AnimateTo. It then subscribes to the
 * card's drag and end-drag events and starts a per-frame update that tilts the pointer by how far
 * it leads a smoothed copy of its position. Ending or cancelling dispatches the end event and
 * unsubscribes; the tilt update stops half a second later. Hiding the window, or a focus or pause
 * change, cancels an active drag.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Visualizers;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class DeckEditDragPointer : MonoBehaviour, 
        IOnWindowInitialized, IOnWindowHide
    {
        public event Action<PointerEventData, CardVisuals> OnCardDragBegin;
        public event Action<PointerEventData, CardVisuals> OnCardDragEnd;
        public event Action<PointerEventData, CardVisuals> OnCardDrag;

        [SerializeField] private float pointerRotationSmoothness = 0.1f;
        [SerializeField] private Pelsara.Framework.Audio.AudioGroup startDragSound = default;

        private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();
        /// <summary>
        /// Non-null exactly while a drag is active; it gates cancelling and the end event.
        /// </summary>
        private CardVisuals draggedCard;
        private RectTransform parentRectTransform;
        /// <summary>
        /// A lagged copy of the pointer position and its SmoothDamp velocity, used only for tilt.
        /// </summary>
        private Vector3 pointerSmoothPosition, smoothPointerVelocity;
        private Routine cardPhysicsUpdate;

        private Touch CurrentTouch
        {
            get
            {
                // A default Touch has phase Began, so GetPointerPosition falls back to the mouse.
                if (Input.touchCount == 0)
                    return default;

                return Input.GetTouch(0);
            }
        }

        public void OnWindowInitialized(Window window)
        {
            parentRectTransform = transform.parent.GetComponent<RectTransform>();
        }

        public void OnWindowHide()
        {
            if (draggedCard != null)
            {
                CancelDrag();
            }
        }

        public void StartDrag(CardVisuals visuals, PointerEventData pointerData)
        {
            if (startDragSound != null)
            {
                startDragSound.PlayRandom();
            }


            draggedCard = visuals;
            Vector3 dragPosition = GetPointerPosition();

            SetPointerPosition(dragPosition);
            // Syncing the smoothed position to the new spot avoids a tilt spike from where the
            // previous drag ended.
            pointerSmoothPosition = transform.position;

            AnimateToTransform(visuals);

            draggedCard.OnDragEvent += OnCardDragEvent;
            draggedCard.OnEndDragEvent += OnCardEndDragEvent;
            cardPhysicsUpdate = Routine.Update(this, UpdateCardPhysics);

            DispatchOnCardDragBegin(pointerData);
        }

        public void AnimateToTransform(CardVisuals visuals)
        {
            // The card follows this transform, raised 280 units, scaled to 0.8 and in its Big
            // size.
            visuals.AnimateTo(0.2f, transform, Vector3.up * 280, Vector3.one * 0.8f, 
                false, CardVisuals.Size.Big);
        }

        private void OnCardDragEvent(CardVisuals visuals, PointerEventData pointerData)
        {
            Vector3 dragPosition = GetPointerPosition();

            SetPointerPosition(dragPosition);
            DispatchOnCardDrag(pointerData);
        }

        private void SetPointerPosition(Vector3 dragPosition)
        {
            // Converts the screen point to a world point on the parent rect's plane as seen by the
            // UI camera, so the pointer lands under the finger.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRectTransform, dragPosition, windowService.Reference.UICamera, out Vector3 targetPosition);
            transform.position = targetPosition;
        }

        private void OnCardEndDragEvent(CardVisuals visuals, PointerEventData pointerData)
        {
            DispatchOnCardDragEnd(pointerData);

            DragCleanup();
        }

        private void DragCleanup()
        {
            if (cardPhysicsUpdate != null)
            {
                // The local copy lets the delayed stop target this drag's routine even if a new
                // StartDrag replaces the field within the half second. Meanwhile the tilt keeps
                // updating and eases back as the smoothed position catches up.
                var cardPhysicsCopy = cardPhysicsUpdate;
                Routine.WaitForSeconds(0.5f, () =>
                {
                    cardPhysicsCopy.Stop();
                });
            }

            if (draggedCard != null)
            {
                draggedCard.OnDragEvent -= OnCardDragEvent;
                draggedCard.OnEndDragEvent -= OnCardEndDragEvent;
                draggedCard = null;
            }
        }

        private void UpdateCardPhysics()
        {
            // pointerRotationSmoothness is the SmoothDamp time; a larger value lags more and tilts
            // further.
            pointerSmoothPosition = 
                Vector3.SmoothDamp(pointerSmoothPosition, 
                transform.position, ref smoothPointerVelocity, pointerRotationSmoothness);

            Vector3 dragDiff = transform.position - pointerSmoothPosition;
            // The pointer's lead over its smoothed copy becomes rotation; for example, a lead of
            // (0.2, 0, 0) gives Euler (0, -2.4, 1).
            transform.rotation = Quaternion.Euler(new Vector3(dragDiff.y * 15, -dragDiff.x * 12, (dragDiff.x) * 5));
        }

        public void CancelDrag()
        {
            // Null pointer data marks a cancel, so end listeners must accept null.
            DispatchOnCardDragEnd(null);

            DragCleanup();
        }

        private Vector3 GetPointerPosition()
        {
            Touch touchPointer = CurrentTouch;
            Vector3 dragPosition = Input.mousePosition;

            if (touchPointer.phase == TouchPhase.Moved ||
                touchPointer.phase == TouchPhase.Stationary)
            {
                // Move to top with offset
                dragPosition = touchPointer.position + Vector2.up * (touchPointer.radius + 20f);
            }

            return dragPosition;
        }

        private void DispatchOnCardDragBegin(PointerEventData pointerData)
        {
            OnCardDragBegin?.Invoke(pointerData, draggedCard);
        }

        private void DispatchOnCardDragEnd(PointerEventData pointerData)
        {
            // No drag start
            if (draggedCard == null)
                return;

            // Runs before DragCleanup clears draggedCard, so listeners still receive the card.
            OnCardDragEnd?.Invoke(pointerData, draggedCard);
        }

        private void DispatchOnCardDrag(PointerEventData pointerData)
        {
            OnCardDrag?.Invoke(pointerData, draggedCard);
        }

        private void OnApplicationFocus(bool paused)
        {
            // Any focus change, gained or lost, cancels an active drag.
            if (draggedCard != null)
            {
                CancelDrag();
            }
        }

        private void OnApplicationPause(bool paused)
        {
            if (draggedCard != null)
            {
                CancelDrag();
            }
        }
    }
}
