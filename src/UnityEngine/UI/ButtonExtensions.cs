using UnityEngine.Events;

namespace UnityEngine.UI
{
    public static class ButtonExtensions
    {
        public static void AddOnClickListener(this Button button, UnityAction call)
        {
            button.onClick.AddListener(call);
        }

        /// <summary>
        /// A button a layout leaves out has no listeners to remove.
        /// </summary>
        public static void RemoveOnClickListeners(this Button button)
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
        }
    }
}
