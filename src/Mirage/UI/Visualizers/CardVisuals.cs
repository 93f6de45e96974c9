/*
 * Drives a card view's pointer input, transparency and movement. EventSystem callbacks are raised
 * as C# events carrying this card or, when nothing is subscribed, handed to the nearest ancestor
 * implementing the same handler interface; click, press, release and drag callbacks pass only the
 * primary mouse button or first touch, with right-click as its own click event. Changes of
 * graphics size or availability, and the end of each move, are pushed to the IOnCardVisualsChange
 * components collected under the card in OnCreate. AnimateTo joins position, scale, rotation and
 * fade tweens into one DOTween sequence and may add a velocity-driven tilt routine, while OnReset
 * kills that sequence and restores full alpha and interactivity.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.SubPrefab;
using Pelsara.Framework.Time;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.CardVisualization;
using Scripts.Implementation.Graphics.CardVisualization;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class CardVisuals : DataVisualizer<IVisualizableAsCard>,
        IPointerClickHandler,
        IPointerDownHandler,
        IPointerUpHandler,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler,
        IPointerEnterHandler,
        IPointerExitHandler
    {

        #region emums
        /// <summary>
        /// None means no size has been chosen; ShowAt and AnimateTo treat a None argument as "leave
        /// the size alone".
        /// </summary>
        public enum Size { None, Small, Big }
        #endregion

        #region fields
        /// <summary>
        /// Smooth time for the SmoothDamp in RotateTransformOnVelocity: a larger value makes the
        /// smoothed position trail further behind the card, which gives a larger and longer tilt.
        /// </summary>
        [SerializeField]
        private float cardAnimationSmoothness = 0.1f;
        /// <summary>
        /// Flipped through SetAvailableGraphics, which notifies the change listeners only when the
        /// value actually changes; OnReset sets it back to true.
        /// </summary>
        private bool availableGraphics = true;
        #endregion

        #region properties
        public OutlineDisplay Outline => outline;
        public Size CurrentSize => currentSize;
        /// <summary>
        /// Reads only the first canvas group; SetAlpha and AnimateTo fade every group to the same
        /// target, so the first stands for all of them once those fades settle.
        /// </summary>
        public float Alpha => canvasGroups[0].alpha;
        public bool AvailableGraphics => availableGraphics;
        #endregion

        #region events
        public event Action<CardVisuals, PointerEventData> OnBeginDragEvent;
        /// <summary>
        /// Raised instead of OnBeginDragEvent when a drag starts mostly downward and this event has
        /// a subscriber; see OnBeginDrag.
        /// </summary>
        public event Action<CardVisuals, PointerEventData> OnBeginDragDownEvent;
        public event Action<CardVisuals, PointerEventData> OnDragEvent;
        public event Action<CardVisuals, PointerEventData> OnEndDragEvent;
        public event Action<CardVisuals, PointerEventData> OnPointerClickEvent;
        public event Action<CardVisuals, PointerEventData> OnRightClickEvent;
        public event Action<CardVisuals, PointerEventData> OnPointerDownEvent;
        public event Action<CardVisuals, PointerEventData> OnPointerUpEvent;
        public event Action<CardVisuals, PointerEventData> OnPointerEnterEvent;
        public event Action<CardVisuals, PointerEventData> OnPointerExitEvent;
        #endregion

        #region references
        [SerializeField]
        private CanvasGroup[] canvasGroups;
        [SerializeField]
        private Transform hitBox;
        [SerializeField]
        private OutlineDisplay outline;
        /// <summary>
        /// Filled once in OnCreate, including inactive children, so listeners added under the card
        /// later are not notified.
        /// </summary>
        private IOnCardVisualsChange[] cardVisualsChangeVisualizers;
        private Size currentSize = Size.None;
        #endregion

        #region variables
        /// <summary>
        /// Sequence built by the latest AnimateTo; kept so a new AnimateTo or OnReset can kill it
        /// before it keeps moving the card.
        /// </summary>
        private Sequence animateToParentTween;
        /// <summary>
        /// Per-frame tilt routine started by RotateTransformOnVelocity; stopped on initialize,
        /// release, a new animation, or when the card settles.
        /// </summary>
        private Routine rotationAnimation;
        private ServiceReference<VisualsManager> visualsManager;
        #endregion

        #region visual functions
        protected override void OnCreate()
        {
            // Passing true collects listeners on inactive children as well, so they still receive
            // DispatchCardVisualsChange after being switched on.
            cardVisualsChangeVisualizers = GetComponentsInChildren<IOnCardVisualsChange>(true);

            // Sends the starting state (size None, graphics available) to every listener once they
            // are collected.
            DispatchCardVisualsChange();
        }
        protected override void OnInitialize(IVisualizableAsCard item)
        {
            // Clears any tilt left from a previous use and stops the tilt routine so it cannot
            // write the rotation again.
            transform.localRotation = Quaternion.identity;

            if (rotationAnimation != null)
            {
                rotationAnimation.Stop();
            }
        }
        protected override void OnReset()
        {
            // Runs when the card goes back to the pool (VisualsManager.ReleaseCardVisuals), so a
            // running AnimateTo cannot move or fade the card after it is handed out again.
            if (animateToParentTween != null)
            {
                animateToParentTween.Kill();
                animateToParentTween = null;
            }
            // Puts size back to None so the next SetGraphicsSize with a real size always counts as
            // a change and reaches the listeners.
            availableGraphics = true;
            SetAlpha(1);
            SetInteractable(true);
            currentSize = Size.None;
        }
        protected override void OnRelease()
        {
            if (rotationAnimation != null)
            {
                rotationAnimation.Stop();
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Turning blocksRaycasts off along with interactable makes the card invisible to pointer
        /// raycasts, so none of the handlers below fire while it is disabled.
        /// </summary>
        public void SetInteractable(bool interactable)
        {
            for (int i = 0; i < canvasGroups.Length; ++i)
            {
                var canvasGroup = canvasGroups[i];
                canvasGroup.interactable = interactable;
                canvasGroup.blocksRaycasts = interactable;
            }
        }

        public void SetAlpha(float alpha, float duration = 0.1f)
        {
            for (int i = 0; i < canvasGroups.Length; ++i)
            {
                var canvasGroup = canvasGroups[i];
                // DOKill(true) jumps any running fade to its end value first; for example
                // SetAlpha(0) followed mid-fade by SetAlpha(1) snaps alpha to 0, then fades to 1
                // over the duration.
                canvasGroup.DOKill(true);
                canvasGroup.DOFade(alpha, duration);
            }
        }
        #endregion

        #region event handling
        public void OnPointerClick(PointerEventData eventData)
        {
            // A click that ends a drag is ignored so dropping a card does not also count as
            // clicking it.
            if (eventData.dragging)
            {
                return;
            }

            // In Unity, pointer id -1 is the left mouse button, 0 the first touch and -2 the right
            // mouse button; any other id (middle button, later touches) is dropped here.
            if (eventData.pointerId == -1 || eventData.pointerId == 0)
            {
                DispatchPointerClickEvent(eventData);
            }
            else if (eventData.pointerId == -2)
            {
                DispatchOnRightClickEvent(eventData);
            }
        }

        private void DispatchPointerClickEvent(PointerEventData eventData)
        {
            if (OnPointerClickEvent != null)
            {
                OnPointerClickEvent(this, eventData);
            }
            else
            {
                // Fallback bubbling: the search starts at the parent so this card's own handler is
                // skipped, and it stops at the first ancestor that implements the interface,
                // handing it the unchanged event data.
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    var pointerClickHandler = currentTransform.GetComponent<IPointerClickHandler>();
                    if (pointerClickHandler != null)
                    {
                        pointerClickHandler.OnPointerClick(eventData);
                        break;
                    }
                }
            }
        }

        private void DispatchOnRightClickEvent(PointerEventData eventData)
        {
            if (OnRightClickEvent != null)
            {
                OnRightClickEvent(this, eventData);
            }
            else
            {
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    // Right-clicks fall back to the ancestor's ordinary OnPointerClick; the
                    // ancestor can tell them apart by eventData.pointerId, which is still -2.
                    var pointerClickHandler = currentTransform.GetComponent<IPointerClickHandler>();
                    if (pointerClickHandler != null)
                    {
                        pointerClickHandler.OnPointerClick(eventData);
                        break;
                    }
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Unlike OnPointerClick, right-button presses and releases are not forwarded at all.
            if (!(eventData.pointerId == -1 || eventData.pointerId == 0))
            {
                return;
            }

            DispatchOnPointerDownEvent(eventData);
        }

        private void DispatchOnPointerDownEvent(PointerEventData eventData)
        {
            if (OnPointerDownEvent != null)
            {
                OnPointerDownEvent(this, eventData);
            }
            else
            {
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    var pointerClickHandler = currentTransform.GetComponent<IPointerDownHandler>();
                    if (pointerClickHandler != null)
                    {
                        pointerClickHandler.OnPointerDown(eventData);
                        break;
                    }
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!(eventData.pointerId == -1 || eventData.pointerId == 0))
            {
                return;
            }

            DispatchOnPointerUpEvent(eventData);
        }

        private void DispatchOnPointerUpEvent(PointerEventData eventData)
        {
            if (OnPointerUpEvent != null)
            {
                OnPointerUpEvent(this, eventData);
            }
            else
            {
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    var pointerClickHandler = currentTransform.GetComponent<IPointerUpHandler>();
                    if (pointerClickHandler != null)
                    {
                        pointerClickHandler.OnPointerUp(eventData);
                        break;
                    }
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!(eventData.pointerId == -1 || eventData.pointerId == 0))
            {
                return;
            }

            // True when the drag moves down more than sideways: a delta of (3, -5) gives -5 < -3
            // and counts as downward, while (6, -5) gives -5 < -6, false. With no drag-down
            // subscriber the ordinary begin-drag path still runs.
            if (eventData.delta.y < -Mathf.Abs(eventData.delta.x))
            {
                if (OnBeginDragDownEvent != null)
                {
                    OnBeginDragDownEvent(this, eventData);
                    return;
                }
            }

            DispatchOnBeginDragEvent(eventData);
        }

        private void DispatchOnBeginDragEvent(PointerEventData eventData)
        {
            if (OnBeginDragEvent != null)
            {
                OnBeginDragEvent(this, eventData);
            }
            else
            {
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    var beginDragHandler = currentTransform.GetComponent<IBeginDragHandler>();
                    if (beginDragHandler != null)
                    {
                        beginDragHandler.OnBeginDrag(eventData);
                        break;
                    }
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!(eventData.pointerId == -1 || eventData.pointerId == 0))
            {
                return;
            }

            DispatchOnDragEvent(eventData);
        }

        private void DispatchOnDragEvent(PointerEventData eventData)
        {
            if (OnDragEvent != null)
            {
                OnDragEvent(this, eventData);
            }
            else
            {
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    var dragHandler = currentTransform.GetComponent<IDragHandler>();
                    if (dragHandler != null)
                    {
                        dragHandler.OnDrag(eventData);
                        break;
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!(eventData.pointerId == -1 || eventData.pointerId == 0))
            {
                return;
            }

            DispatchOnEndDragEvent(eventData);
        }

        private void DispatchOnEndDragEvent(PointerEventData eventData)
        {
            if (OnEndDragEvent != null)
            {
                OnEndDragEvent(this, eventData);
            }
            else
            {
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    var endDragHandler = currentTransform.GetComponent<IEndDragHandler>();
                    if (endDragHandler != null)
                    {
                        endDragHandler.OnEndDrag(eventData);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Hover enter and exit are forwarded for every pointer id, with no button filter.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            DispatchOnPointerEnterEvent(eventData);
        }

        private void DispatchOnPointerEnterEvent(PointerEventData eventData)
        {
            if (OnPointerEnterEvent != null)
            {
                OnPointerEnterEvent(this, eventData);
            }
            else
            {
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    var pointerEnterHandler = currentTransform.GetComponent<IPointerEnterHandler>();
                    if (pointerEnterHandler != null)
                    {
                        pointerEnterHandler.OnPointerEnter(eventData);
                        break;
                    }
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            DispatchOnPointerExitEvent(eventData);
        }

        private void DispatchOnPointerExitEvent(PointerEventData eventData)
        {
            if (OnPointerExitEvent != null)
            {
                OnPointerExitEvent(this, eventData);
            }
            else
            {
                Transform currentTransform = transform;
                while (currentTransform.parent != null)
                {
                    currentTransform = currentTransform.parent;

                    var pointerExitHandler = currentTransform.GetComponent<IPointerExitHandler>();
                    if (pointerExitHandler != null)
                    {
                        pointerExitHandler.OnPointerExit(eventData);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Relies on the array collected in OnCreate, so it must not be called before Create has
        /// run.
        /// </summary>
        public void DispatchCardVisualsChange()
        {
            for (int i = 0; i < cardVisualsChangeVisualizers.Length; ++i)
            {
                cardVisualsChangeVisualizers[i].OnCardVisualsChange(this);
            }
        }

        /// <summary>
        /// Repeating the current size is a no-op, so listeners hear only real changes.
        /// </summary>
        public void SetGraphicsSize(Size size)
        {
            if (currentSize == size)
            {
                return;
            }
            currentSize = size;
            DispatchCardVisualsChange();
        }

        public void SetAvailableGraphics(bool available)
        {
            if (availableGraphics == available)
            {
                return;
            }
            availableGraphics = available;
            DispatchCardVisualsChange();
        }
        #endregion

        #region external functions
        /// <summary>
        /// The copy is requested as Small but ShowAt immediately applies this card's currentSize,
        /// unless that is None; position, rotation, alpha and uniform scale (taken from the x axis)
        /// are copied under the same parent.
        /// </summary>
        public CardVisuals Duplicate()
        {
            var newCardVisual = visualsManager.Reference.GetCardVisuals(Item, Size.Small);

            newCardVisual.ShowAt(transform.parent, transform.localPosition, transform.localScale.x,
                transform.localRotation,
                false, false, false, currentSize, Alpha);

            return newCardVisual;
        }

        /// <summary>
        /// Reparenting keeps the world position, then each local position, rotation or scale is
        /// overwritten from the arguments unless its keep flag is set. The card is activated before
        /// the size change so its listeners run on an active object, and alpha fades over
        /// SetAlpha's default 0.1 seconds rather than being set instantly.
        /// </summary>
        public void ShowAt(Transform parent = null, Vector3 offset = default(Vector3),
            float scale = 1.0f, Quaternion rotation = default(Quaternion),
            bool keepPosition = false, bool keepScale = false, bool keepRotation = false, Size graphicsSize = Size.None, float alpha = 1)
        {
            if (parent != null)
            {
                transform.SetParent(parent, true);
            }
            if (!keepPosition)
            {
                transform.localPosition = offset;
            }
            if (!keepRotation)
            {
                transform.localRotation = rotation;
            }
            if (!keepScale)
            {
                transform.localScale = Vector3.one * scale;
            }
            gameObject.SetActive(true);

            if (graphicsSize != Size.None)
            {
                SetGraphicsSize(graphicsSize);
            }

            SetAlpha(alpha);
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so a slowed or paused time scale delays this extra
        /// notification.
        /// </summary>
        private System.Collections.IEnumerator UpdateVisualsAfterDelay()
        {
            yield return new WaitForSeconds(0.1f);
            DispatchCardVisualsChange();
        }

        /// <summary>
        /// An alpha of -1 means "keep the current alpha", and an offset or scale of null means the
        /// local origin and unit scale. Reparenting keeps the world position, so the card moves
        /// smoothly from where it was drawn to its new local place.
        /// </summary>
        public Sequence AnimateTo(float duration, Transform newParent = null, Vector3? offset = null,
            Vector3? scale = null, bool rotationPhysics = true,
            Size graphicsSize = Size.None, float alpha = -1f, Ease ease = Ease.OutQuad, bool lockHitbox = false)
        {
            if (newParent != null)
            {
                transform.SetParent(newParent, true);
            }
            // Killing the previous sequence stops two moves tweening the same transform against
            // each other.
            if (animateToParentTween != null)
            {
                animateToParentTween.Kill();
            }
            if (lockHitbox)
            {
                // The tween's start and end are both the hitbox's present world position, so it is
                // held fixed in world space for the duration while the card moves around it.
                hitBox.DOMove(hitBox.transform.position, duration);
                hitBox.transform.localScale = Vector3.one;
            }
            animateToParentTween = DOTween.Sequence();
            animateToParentTween.Join(transform.DOLocalMove(offset ?? Vector3.zero, duration).SetEase(ease));
            animateToParentTween.Join(transform.DOScale(scale ?? Vector3.one, duration).SetEase(ease));
            // Without rotation physics the rotation tweens back to zero and any tilt routine is
            // stopped below; with it, the tilt routine owns the rotation instead.
            if (!rotationPhysics)
            {
                animateToParentTween.Join(transform.DOLocalRotate(Vector3.zero, duration).SetEase(ease));
            }
            if (alpha != -1)
            {
                for (int i = 0; i < canvasGroups.Length; ++i)
                {
                    var canvasGroup = canvasGroups[i];
                    animateToParentTween.Join(canvasGroup.DOFade(alpha, duration));
                }
            }
            // Unless the hitbox was locked, it is snapped back to the card's local origin at unit
            // scale; the listeners are then told the card has arrived.
            animateToParentTween.OnComplete(() =>
            {
                if (!lockHitbox)
                {
                    hitBox.transform.localScale = Vector3.one;
                    hitBox.transform.localPosition = Vector3.zero;
                }
                DispatchCardVisualsChange();
            });
            animateToParentTween.Play();
            // Sends an extra change notification 0.1 seconds in, before the sequence finishes.
            StartCoroutine(UpdateVisualsAfterDelay());

            if (rotationPhysics)
            {
                RotateTransformOnVelocity(duration);
            }
            else if (rotationAnimation != null)
            {
                rotationAnimation.Stop();
            }

            // The size change is applied as the move starts, not when it completes.
            if (graphicsSize != Size.None)
            {
                SetGraphicsSize(graphicsSize);
            }

            return animateToParentTween;
        }

        public void ReleaseVisuals()
        {
            visualsManager.Reference.ReleaseCardVisuals(this);
        }
        #endregion

        #region internal functions
        /// <summary>
        /// Tilts the card by how far a smoothed copy of its world position lags behind the real
        /// one, treating that lag as velocity. A lag of 0.5 units to the right with none vertical
        /// gives rotation (0, 5, 3.5) degrees. The smoothed copy starts at the current position
        /// with zero velocity, so there is no tilt at the start.
        /// </summary>
        private void RotateTransformOnVelocity(float duration)
        {
            Vector3 cardSmoothPosition = transform.position;
            Vector3 cardSmoothPositionVelocity = Vector3.zero;

            var timer = Timer.StartTimer(duration);

            // Only one tilt routine runs at a time; the old one is stopped before the new one
            // replaces it.
            if (rotationAnimation != null)
            {
                rotationAnimation.Stop();
            }

            rotationAnimation = Routine.Update(() =>
            {
                cardSmoothPosition = Vector3.SmoothDamp(cardSmoothPosition, transform.position, ref cardSmoothPositionVelocity, cardAnimationSmoothness);
                var localVelocity = transform.position - cardSmoothPosition;
                transform.localRotation = Quaternion.Euler(new Vector3(-localVelocity.y * 10, localVelocity.x * 10, localVelocity.x * 7));

                // The routine can outlive the duration: it stops only once the timer has finished
                // and the lag has dropped below 0.1 units (squared length under 0.01), snapping
                // rotation back to identity.
                if (timer.IsFinished)
                {
                    if (localVelocity.sqrMagnitude < 0.01f)
                    {
                        transform.localRotation = Quaternion.identity;
                        rotationAnimation.Stop();
                    }
                }
            });
        }
        #endregion
    }
}
