/*
 * Tracks from window events whether its window is shown and focused, and lets subclasses ask
 * through IsInteractable whether the configured condition currently holds.
 */
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
   public class InteractibleWidget : GUIWidget
   {
      [SerializeField]
      InteractibleWhen interactibleWhen = InteractibleWhen.Shown;

      bool shown, focussed;

      /// <summary>
      /// shown becomes true only after the window finishes showing, but becomes false as soon as
      /// hiding starts.
      /// </summary>
      protected override void OnShownEvent(IWindow window)
      {
         base.OnShownEvent(window);
         shown = true;
      }

      protected override void OnHideEvent(IWindow window)
      {
         shown = false;
         base.OnHideEvent(window);
      }

      protected override void OnFocusEvent(IWindow window)
      {
         base.OnFocusEvent(window);
         focussed = true;
      }


      protected override void OnUnfocusEvent(IWindow window)
      {
         focussed = false;
         base.OnUnfocusEvent(window);
      }

      protected virtual bool IsInteractable()
      {
         switch (interactibleWhen)
         {
            case InteractibleWhen.Focussed:
               return focussed;
            case InteractibleWhen.Shown:
               return shown;
            // Any other InteractibleWhen value means the widget is always interactable.
            default:
               return true;
         }
      }
   }
}
