// Stands in for the Opencoding console's native methods: the device clipboard, headless; the copied text is logged.
using UnityEngine;

namespace Opencoding.Console
{
    public static class NativeMethods
    {
        public static void CopyTextToClipboard(string text)
        {
            Debug.Log("[Clipboard] " + text);
        }
    }
}
