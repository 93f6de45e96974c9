/*
 * Turns a clickable element into a next or previous page button for a CardCollectionPanel. It
 * listens to the panel's page-change event and recomputes whether a step in its direction is
 * possible, ignoring clicks when it is not. A click moves the panel one page, clamped to the valid
 * range, and asks the panel to emit its event.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Cursor;
using Pelsara.Mirage.UI.Cursor;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class ChangePageOnClick : ChangeCursorOnHover, IPointerClickHandler, IOnWindowShow, IOnWindowInitialized
    {
        private enum Direction
        {
            Next,
            Previous
        }

        [SerializeField] private CardCollectionPanel collectionPanel = null;

        [SerializeField] private Direction direction = Direction.Next;

        /// <summary>
        /// True only when the page one step in direction exists; recomputed on window show, on each
        /// panel page change and after each click.
        /// </summary>
        private bool interactable;

        void IOnWindowInitialized.OnWindowInitialized(Window window)
        {
            collectionPanel.OnPageChanged += OnPageChanged;
        }

        private void OnDestroy()
        {
            collectionPanel.OnPageChanged -= OnPageChanged;
        }

        private void OnPageChanged()
        {
            UpdateInteraction();
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (interactable == false)
                return;

            int index = 0;

            if (direction == Direction.Next)
            {
                index = collectionPanel.CurrentPage + 1;
            }
            else
            {
                index = collectionPanel.CurrentPage - 1;
            }

            index = Mathf.Clamp(index, 0, collectionPanel.PagesCount - 1);
            collectionPanel.GoToPage(index, animated: true, emitEvent: true);

            UpdateInteraction();

            // Reaching the first or last page makes this button non-interactable, so the cursor is
            // set back to the plain pointer; with 5 pages, Next from page 3 lands on page 4 and
            // triggers this.
            if (index == collectionPanel.PagesCount - 1 || index == 0)
            {
                Service<CursorService>.Instance.SetCursor(CursorPointerID.Pointer);
            }
        }

        public void OnWindowShow()
        {
            UpdateInteraction();
        }

        private void UpdateInteraction()
        {
            // updateCursor, inherited from ChangeCursorOnHover, is switched together with
            // interactable.
            if (direction == Direction.Next)
            {
                if (collectionPanel.CurrentPage + 1 <= collectionPanel.PagesCount - 1)
                {
                    interactable = true;
                    updateCursor = true;
                }
                else
                {
                    interactable = false;
                    updateCursor = false;
                }
            }
            else
            {
                if (collectionPanel.CurrentPage - 1 >= 0)
                {
                    interactable = true;
                    updateCursor = true;
                }
                else
                {
                    interactable = false;
                    updateCursor = false;
                }
            }
        }
    }
}
