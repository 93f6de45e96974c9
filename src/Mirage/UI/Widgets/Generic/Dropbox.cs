using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    /// <summary>
    /// Generic class for making dropboxes.
    /// </summary>
    /// <typeparam name="T">The object type to check against. Ex. if T were Sprite you could only drag sprites into this dropbox</typeparam>
    public class Dropbox<T> : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler where T : MonoBehaviour
    {
        private GameObject draggedObject;

        /// <summary>
        /// The delegate instance that is triggered on object drop.
        /// </summary>
        /// <param name="eventData"></param>
        /// <param name="targetObject"></param>
        public delegate void PointerDelegate(PointerEventData eventData, T targetObject);

        /// <summary>
        /// When an object is dropped in.
        /// </summary>
        public event PointerDelegate OnDropEvent;

        /// <summary>
        /// When we hover over the dropbox with an object.
        /// </summary>
        public event PointerDelegate OnItemDragEnter;

        /// <summary>
        /// When the object leaves the dropbox.
        /// </summary>
        public event PointerDelegate OnItemDragExit;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Only the mouse (pointer ids -1, 0, 1) and the first touch are handled; any other
            // pointer id is ignored.
            if (Math.Abs(eventData.pointerId) > 1)
            {
                return;
            }

            // Remember what is being dragged so a drop can still be dispatched from OnPointerExit
            // after the drag state has been cleared.
            draggedObject = eventData.pointerDrag;
            DispatchOnItemDragEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (Math.Abs(eventData.pointerId) > 1)
            {
                return;
            }

            // If the pointer leaves after the drag state was cleared but an object was remembered,
            // the drag state is rebuilt briefly so OnDrop sees a dragged object, then it is
            // cleared again.
            if (!eventData.dragging && draggedObject != null)
            {
                eventData.dragging = true;
                eventData.pointerDrag = draggedObject;
                OnDrop(eventData);
                eventData.pointerDrag = null;
                eventData.dragging = false;
            }

            // A drag-exit event fires only while a drag is still in progress, so a pointer passing
            // over without a drag raises nothing.
            if (eventData.dragging)
            {
                DispatchOnItemDragExit(eventData);
            }
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (Math.Abs(eventData.pointerId) > 1)
            {
                return;
            }

            DispatchOnDropEvent(eventData);
            // Cleared after every drop so a later pointer exit cannot dispatch the same object a
            // second time.
            draggedObject = null;
        }

        private void DispatchOnDropEvent(PointerEventData eventData)
        {
            // This assumes pointerDrag is set; OnDrop reaches here without a null check.
            var itemAsT = eventData.pointerDrag.GetComponent<T>();
            if (itemAsT != null && OnDropEvent != null)
            {
                // A drop from an object that never raised an enter event goes through the enter
                // path first, so listeners always see an enter before the drop.
                if (eventData.pointerDrag != draggedObject)
                {
                    OnPointerEnter(eventData);
                }

                OnDropEvent.Invoke(eventData, itemAsT);
            }
        }

        private void DispatchOnItemDragEnter(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null)
            {
                return;
            }

            var itemAsT = eventData.pointerDrag.GetComponent<T>();
            if (itemAsT != null && OnItemDragEnter != null)
            {
                OnItemDragEnter.Invoke(eventData, itemAsT);
            }
        }

        private void DispatchOnItemDragExit(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null)
            {
                return;
            }

            var itemAsT = eventData.pointerDrag.GetComponent<T>();
            if (itemAsT != null && OnItemDragExit != null)
            {
                OnItemDragExit.Invoke(eventData, itemAsT);
            }
        }
    }
}
