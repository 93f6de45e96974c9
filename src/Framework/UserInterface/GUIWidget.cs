/*
 * Base for UI components that react to a window's lifecycle: RegisterEvents subscribes the virtual
 * show, shown, hide, hidden, focus and unfocus handlers to one IWindow, and subclasses override
 * only the handlers they need. The widget keeps the window it is attached to, so it can
 * unsubscribe when it is moved to another window or destroyed.
 */
using Pelsara.Framework.Core.Validation;
using UnityEngine;


namespace Pelsara.Framework.UserInterface
{
   public abstract class GUIWidget : MonoBehaviour, IWindowEventListener
   {
      [SerializeField]
      protected ValidationMessages validationMessages;

      protected IWindow window;

      public void RegisterEvents(IWindow window)
      {
         // Detaches from any previous window first, so events from that window no longer reach
         // this widget.
         if (this.window != window)
         {
            UnregisterEvents();
         }

         this.window          =  window;
         window.OnShowEvent   += OnShowEvent;
         window.OnShownEvent  += OnShownEvent;
         window.OnHideEvent   += OnHideEvent;
         window.OnHiddenEvent += OnHiddenEvent;

         window.OnFocusEvent   += OnFocusEvent;
         window.OnUnfocusEvent += OnUnfocusEvent;
      }

      public void UnregisterEvents()
      {
         if (window != null)
         {
            window.OnShowEvent   -= OnShowEvent;
            window.OnShownEvent  -= OnShownEvent;
            window.OnHideEvent   -= OnHideEvent;
            window.OnHiddenEvent -= OnHiddenEvent;

            window.OnFocusEvent   -= OnFocusEvent;
            window.OnUnfocusEvent -= OnUnfocusEvent;
         }
      }

      protected virtual void OnShowEvent(IWindow window) { }
      protected virtual void OnShownEvent(IWindow window) { }

      protected virtual void OnHideEvent(IWindow window) { }
      protected virtual void OnHiddenEvent(IWindow window) { }
      
      protected virtual void OnUnfocusEvent(IWindow window) { }
      protected virtual void OnFocusEvent(IWindow window) { }

      /// <summary>
      /// Unsubscribes on destruction so the window keeps no handlers that point at a destroyed
      /// component.
      /// </summary>
      protected virtual void OnDestroy()
      {
         UnregisterEvents();
      }
      
      

   }
}
