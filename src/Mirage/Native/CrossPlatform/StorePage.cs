using UnityEngine;

namespace Pelsara.Mirage.Native.CrossPlatform
{
    /// <summary>
    /// Opens the game's page in the platform's store, where the player updates or reviews it.
    /// </summary>
    public static class StorePage
    {
        public static void OpenGamePage()
        {
            Application.OpenURL(GamePageUrl());
        }

        public static void OpenReviewPage()
        {
            Application.OpenURL(GamePageUrl());
        }

        private static string GamePageUrl()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "itms-apps://itunes.apple.com/app/" + Application.identifier;
            }

            return "market://details?id=" + Application.identifier;
        }
    }
}
