using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using UnityEngine;

namespace Scripts.Utilities
{
    /// <summary>
    /// The player's frame rate cap, kept in PlayerPrefs and applied to Application.targetFrameRate.
    /// </summary>
    public static class FrameRateUtil
    {
        public enum FrameRatePreference
        {
            CappedAt30,
            CappedAt60
        }

        private const string FRAME_RATE_KEY = "MIRAGE_FRAME_RATE";

        public static readonly FrameRatePreference[] FrameRatePreferences =
        {
            FrameRatePreference.CappedAt30,
            FrameRatePreference.CappedAt60
        };

        /// <summary>
        /// Capped at 30 until the player picks otherwise; setting it applies it at once.
        /// </summary>
        public static FrameRatePreference FrameRate
        {
            get { return (FrameRatePreference)PlayerPrefs.GetInt(FRAME_RATE_KEY, (int)FrameRatePreference.CappedAt30); }
            set
            {
                PlayerPrefs.SetInt(FRAME_RATE_KEY, (int)value);
                UpdateFramerateSettings();
            }
        }

        public static void UpdateFramerateSettings()
        {
            Application.targetFrameRate = FrameRate == FrameRatePreference.CappedAt60 ? 60 : 30;
        }

        /// <summary>
        /// Localizes "options_framerate_30" or "options_framerate_60".
        /// </summary>
        public static string GetString(ServiceReference<ILocalizationService> localization, FrameRatePreference preference)
        {
            string frameRate = preference == FrameRatePreference.CappedAt60 ? "60" : "30";
            return localization.Reference.GetString("options_framerate_" + frameRate);
        }
    }
}
