/*
 * Base class for pages in a page view: Display, Show and Hide each forward to an empty protected
 * virtual hook for subclasses, and the renderer sets Active.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class Page : MonoBehaviour
    {
        public bool Active { get; set; }

        public void Display()
        {
            OnDisplay();
        }

        protected virtual void OnDisplay()
        {
        }

        public void Show()
        {
            OnShow();
        }

        protected virtual void OnShow()
        {
        }

        public void Hide()
        {
            OnHide();
        }

        protected virtual void OnHide()
        {
        }
    }
}
