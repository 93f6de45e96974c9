using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Click listeners of a button that a layout may leave out: nothing happens without a button.
    /// </summary>
    public static class ButtonExtensions
    {
        public static void AddOnClickListener(this Button button, UnityAction action)
        {
            if (button != null)
            {
                button.onClick.AddListener(action);
            }
        }

        public static void RemoveOnClickListeners(this Button button)
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
        }
    }
}
