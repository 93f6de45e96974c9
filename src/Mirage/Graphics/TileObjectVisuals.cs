/*
 * Generic base for tile object visualizers that forwards pointer-down events to the virtual
 * HandlePointerDown, which does nothing unless a subclass overrides it.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.Graphics
{
    public class TileObjectVisuals<T> : DataVisualizer<T>, IPointerDownHandler where T : TileObject<T>
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            HandlePointerDown(eventData);
        }

        protected virtual void HandlePointerDown(PointerEventData eventData)
        {
        }
    }
}
