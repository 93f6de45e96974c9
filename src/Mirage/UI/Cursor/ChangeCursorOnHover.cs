/*
 * Switches the cursor to a chosen pointer while the mouse is over this UI element. On exit, or
 * when the component is disabled, it goes back to the default Pointer. The hovering flag makes
 * that reset happen once per hover.
 */
namespace Pelsara.Mirage.UI.Cursor
{
    using Framework.Core.ServiceLocator;
    using Mirage.Cursor;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class ChangeCursorOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private CursorPointerID targetPointerOnHover;

        /// <summary>
        /// When false, entering leaves the cursor unchanged; exit and disable still reset it while
        /// hovering is set.
        /// </summary>
        protected bool updateCursor = true;
        /// <summary>
        /// Starts true, so the first exit or disable resets the cursor even if no enter was seen.
        /// </summary>
        private bool hovering = true;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (!updateCursor)
                return;

            hovering = true;
            Service<CursorService>.Instance.SetCursor(targetPointerOnHover);
        }
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (!hovering)
                return;

            hovering = false;
            Service<CursorService>.Instance.SetCursor(CursorPointerID.Pointer);
        }

        void OnDisable()
        {
            if (!hovering)
                return;

            hovering = false;
            Service<CursorService>.Instance.SetCursor(CursorPointerID.Pointer);
        }
    }
}
