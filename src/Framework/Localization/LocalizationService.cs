using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using UnityEngine;

namespace Pelsara.Framework.Localization
{
    /// <summary>
    /// Serves the strings of the chosen language from the file the server's startup data names for
    /// it. The choice is kept in the player prefs; without one, English or else the first language
    /// the server lists is used.
    /// </summary>
    public class StormboundLocalizationService : ILocalizationService
    {
        private const string LANGUAGE_PREFS_KEY = "Language";
        private const string DEFAULT_LANGUAGE = "en";

        private static readonly HttpClient http = new HttpClient();

        private Dictionary<string, LocalizationData> languages = new Dictionary<string, LocalizationData>();
        private LanguageData languageData;
        private string language = DEFAULT_LANGUAGE;

        public event Action<ILocalizationService> OnLanguageChangeEvent;

        public void Initialize(ServerStartupData startupData)
        {
            languages = startupData.Localization ?? new Dictionary<string, LocalizationData>();

            string saved = PlayerPrefs.GetString(LANGUAGE_PREFS_KEY, DEFAULT_LANGUAGE);
            Load(languages.ContainsKey(saved) ? saved : languages.Keys.DefaultIfEmpty(DEFAULT_LANGUAGE).First());
        }

        public string[] GetLanguages()
        {
            return languages.Keys.ToArray();
        }

        /// <summary>
        /// A language the server did not list is ignored.
        /// </summary>
        public void SetLanguage(string language)
        {
            if (!languages.ContainsKey(language))
            {
                return;
            }

            PlayerPrefs.SetString(LANGUAGE_PREFS_KEY, language);
            PlayerPrefs.Save();
            Load(language);
        }

        public bool IsCurrentLanguageValid()
        {
            return languageData != null && languageData.Count > 0;
        }

        public string GetLanguage()
        {
            return language;
        }

        /// <summary>
        /// A missing key gives defaultValue, or the key itself when there is none.
        /// </summary>
        public string GetString(string key, string defaultValue = null)
        {
            string value;
            if (languageData != null && languageData.TryGetString(key, out value))
            {
                return value;
            }

            return defaultValue ?? key;
        }

        public string LocalizeNumber(int number)
        {
            return number.ToString("N0", GetCultureInfo());
        }

        public CultureInfo GetCultureInfo()
        {
            try
            {
                return CultureInfo.GetCultureInfo(language);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }

        private void Load(string language)
        {
            this.language = language;
            LocalizationData data;
            languageData = languages.TryGetValue(language, out data) ? new LanguageData(http.GetStringAsync(data.url).Result) : null;
            OnLanguageChangeEvent.Dispatch(this);
        }
    }
}
