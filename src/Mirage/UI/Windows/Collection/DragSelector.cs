using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    /// <summary>
    /// A strip of items laid out top to bottom over this rect: the item under the pointer is
    /// selected, clicked, or picked up when a drag begins on it.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class DragSelector : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler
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

        public void SetNumberOfItems(int amount)
        {
            numberOfItems = amount;
        }

        /// <summary>
        /// Forgets the selection without a deselect event, for a listener that has put the item
        /// back itself.
        /// </summary>
        public void ReleaseMouse()
        {
            selectedIndex = -1;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Select(IndexAt(eventData));
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Select(IndexAt(eventData));
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Select(-1);
        }

        /// <summary>
        /// A click's listener deselects the item itself.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            int index = IndexAt(eventData);
            ReleaseMouse();
            if (OnClickItemEvent != null)
            {
                OnClickItemEvent(eventData, index);
            }
        }

        /// <summary>
        /// The selected item leaves the strip with the drag; the listener takes the drag over.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            int index = selectedIndex;
            ReleaseMouse();
            if (index >= 0 && OnItemPickedEvent != null)
            {
                OnItemPickedEvent(eventData, index);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        private void Select(int index)
        {
            if (index == selectedIndex)
            {
                return;
            }
            if (selectedIndex >= 0 && OnDeselectItemEvent != null)
            {
                OnDeselectItemEvent(selectedIndex);
            }
            selectedIndex = index;
            if (selectedIndex >= 0 && OnSelectItemEvent != null)
            {
                OnSelectItemEvent(selectedIndex);
            }
        }

        private int IndexAt(PointerEventData eventData)
        {
            RectTransform rectTransform = (RectTransform)transform;
            Vector2 localPoint;
            if (numberOfItems == 0 || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out localPoint))
            {
                return -1;
            }
            Rect rect = rectTransform.rect;
            int index = Mathf.FloorToInt((rect.yMax - localPoint.y) / rect.height * numberOfItems);
            return index >= 0 && index < numberOfItems ? index : -1;
        }
    }
}
