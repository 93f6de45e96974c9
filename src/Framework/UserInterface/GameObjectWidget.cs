/*
 * Shows or hides its GameObject along with the window; with invert set, the object is active while
 * the window is hidden and inactive while it is shown.
 */
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
   public class GameObjectWidget : GUIWidget
   {
      [SerializeField]
      private bool invert;

      protected override void OnShowEvent(IWindow window)
      {
         base.OnShowEvent(window);
         gameObject.SetActive(!invert);
      }

      protected override void OnHideEvent(IWindow window)
      {
         base.OnHideEvent(window);
         gameObject.SetActive(invert);
      }
   }
}
