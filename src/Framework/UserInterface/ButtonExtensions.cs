using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelsara.Framework.UserInterface
{
    public static class ButtonExtensions
    {
        public static void AddOnClickListener(this Button button, UnityAction call)
        {
            button.onClick.AddListener(call);
        }
    }
}
