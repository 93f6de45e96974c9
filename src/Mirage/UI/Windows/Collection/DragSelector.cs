using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    /// <summary>
    /// A list of items, one child each: pressing an item selects it, releasing it in place clicks
    /// it, and dragging it away picks it up. The item is the child under the pointer.
    /// </summary>
    public class DragSelector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler
    {
        [SerializeField]
        private Transform selectedPopupAnchor;

        private int numberOfItems;
        private int selectedIndex = -1;

        public event Action<PointerEventData, int> OnClickItemEvent;
        public event Action<int> OnSelectItemEvent;
        public event Action<int> OnDeselectItemEvent;
        public event Action<PointerEventData, int> OnItemPickedEvent;

        public Transform SelectedPopupAnchor { get { return selectedPopupAnchor; } }

        public void SetNumberOfItems(int numberOfItems)
        {
            this.numberOfItems = numberOfItems;
        }

        public void ReleaseMouse()
        {
            if (selectedIndex >= 0)
            {
                OnDeselectItemEvent.Dispatch(selectedIndex);
                selectedIndex = -1;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            selectedIndex = ItemAt(eventData);
            if (selectedIndex >= 0)
            {
                OnSelectItemEvent.Dispatch(selectedIndex);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (selectedIndex >= 0 && !eventData.dragging)
            {
                int index = selectedIndex;
                ReleaseMouse();
                OnClickItemEvent.Dispatch(eventData, index);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (selectedIndex >= 0)
            {
                int index = selectedIndex;
                selectedIndex = -1;
                OnItemPickedEvent.Dispatch(eventData, index);
            }
        }

        private int ItemAt(PointerEventData eventData)
        {
            Transform item = eventData.pointerEnter != null ? eventData.pointerEnter.transform : null;
            while (item != null && item.parent != transform)
            {
                item = item.parent;
            }

            int index = item == null ? -1 : item.GetSiblingIndex();
            return index < numberOfItems ? index : -1;
        }
    }
}
