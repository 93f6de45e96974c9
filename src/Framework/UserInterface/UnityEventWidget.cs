/*
 * Raises inspector-configured UnityEvents when its window starts showing or starts hiding, not
 * when showing or hiding has finished, so scene setups can react without code.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Pelsara.Framework.UserInterface
{
   public class UnityEventWidget : GUIWidget
   {
      [SerializeField]
      private UnityEvent onShow;
      [SerializeField]
      private UnityEvent onHide;

      protected override void OnShowEvent(IWindow window)
      {
         base.OnShowEvent(window);
         onShow.Invoke();
      }

      protected override void OnHideEvent(IWindow window)
      {
         base.OnHideEvent(window);
         onHide.Invoke();
      }
   }
}
