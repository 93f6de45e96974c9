/*
 * Relays Unity's begin-drag, drag and end-drag callbacks to lists of subscriber actions, so
 * several scripts can react to dragging one UI element without each implementing the EventSystem
 * interfaces. Each of the three handlers applies the same two gates, left mouse button or first
 * touch and the Enabled flag, before invoking its list in registration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    // ======================================================================== //


    public class DragListener : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Reads and writes the private enabled field declared below, which hides Behaviour.enabled
        /// inside this class, so toggling it stops forwarding without disabling the component
        /// itself.
        /// </summary>
        public bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }


        // ------------------------------------------------------------------------------ //


        private bool enabled = true;

        /// <summary>
        /// List.Add keeps duplicates, so a callback added twice runs twice per event, and Remove
        /// drops only its first occurrence.
        /// </summary>
        private List<Action<PointerEventData>> beginDragListeners = new List<Action<PointerEventData>>();
        private List<Action<PointerEventData>> dragListeners = new List<Action<PointerEventData>>();
        private List<Action<PointerEventData>> endDragListeners = new List<Action<PointerEventData>>();


        // ------------------------------------------------------------------------------ //


        public void AddBeginDragListener(Action<PointerEventData> callback)
        {
            beginDragListeners.Add(callback);
        }

        public void RemoveBeginDragListener(Action<PointerEventData> callback)
        {
            beginDragListeners.Remove(callback);
        }


        // ------------------------------------------------------------- //


        public void AddDragListener(Action<PointerEventData> callback)
        {
            dragListeners.Add(callback);
        }

        public void RemoveDragListener(Action<PointerEventData> callback)
        {
            dragListeners.Remove(callback);
        }


        // ------------------------------------------------------------- //


        public void AddEndDragListener(Action<PointerEventData> callback)
        {
            endDragListeners.Add(callback);
        }

        public void RemoveEndDragListener(Action<PointerEventData> callback)
        {
            endDragListeners.Remove(callback);
        }


        // ------------------------------------------------------------------------------ //


        public void OnBeginDrag(PointerEventData eventData)
        {
            // kMouseLeftId covers the left mouse button and pointer id 0 the first touch; right or
            // middle button drags and extra fingers are ignored.
            if(eventData.pointerId != PointerInputModule.kMouseLeftId
               && eventData.pointerId != 0) return;

            if(!enabled) return;

            // Count is read on every pass, so a listener added during dispatch runs in the same
            // event, and null entries are skipped by the ?. call.
            for(int i = 0; i < beginDragListeners.Count; i++)
            {
                beginDragListeners[i]?.Invoke(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if(eventData.pointerId != PointerInputModule.kMouseLeftId
               && eventData.pointerId != 0) return;

            if(!enabled) return;

            for(int i = 0; i < dragListeners.Count; i++)
            {
                dragListeners[i]?.Invoke(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if(eventData.pointerId != PointerInputModule.kMouseLeftId
               && eventData.pointerId != 0) return;

            if(!enabled) return;

            for(int i = 0; i < endDragListeners.Count; i++)
            {
                endDragListeners[i]?.Invoke(eventData);
            }
        }
    }


    // ======================================================================== //
}
