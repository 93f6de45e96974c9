/*
 * Lets the player pick the game language from a TextMeshPro dropdown backed by
 * StormboundLocalizationService. Options are rebuilt on each window show with one localized name
 * per language code, looked up under "lang-" plus the code. A pick sets the language found at that
 * position in GetLanguages. When the language changes elsewhere, OnLanguageChanged moves the
 * selection to match, using the language list cached in Start.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Windows.Options;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class LocalizationDropdown : MonoBehaviour, IOnWindowShow, IOnBackButtonPressed
    {
        private ServiceReference<StormboundLocalizationService> localization;

        [SerializeField]
        private TMPro.TMP_Dropdown dropdown;

        [SerializeField]
        private TMPro.TextMeshProUGUI currentLabel;

        private string[] languages;
        /// <summary>
        /// Position of the active language in the list; picks equal to it are ignored.
        /// </summary>
        private int currentLanguage;

        public void Start()
        {
            dropdown.onValueChanged.AddListener(OnLanguagePicked);
            localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;

            this.languages = localization.Reference.GetLanguages();
        }

        private void OnDestroy()
        {
            localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
        }

        public void OnWindowShow()
        {
            dropdown.Hide();

            dropdown.ClearOptions();

            var languages = localization.Reference.GetLanguages();
            for (int i = 0; i < languages.Length; i++)
            {
                string text = localization.Reference.GetString("lang-" + languages[i]);
                dropdown.options.Add(new TMPro.TMP_Dropdown.OptionData(text));
                // The current language is lowercased before the comparison, so only a lowercase
                // list entry matches it.
                if (languages[i] == localization.Reference.GetLanguage().ToLower())
                {
                    dropdown.value = i;
                    currentLanguage = i;
                    dropdown.RefreshShownValue();
                }
            }

            currentLabel.text = localization.Reference.GetString("lang-" + localization.Reference.GetLanguage());
        }

        private void OnLanguageChanged(ILocalizationService localization)
        {
            string language = localization.GetLanguage();
            for (int i = 0; i < this.languages.Length; i++)
            {
                // currentLanguage is set before dropdown.value, so a value-changed callback from
                // the assignment finds the same index in OnLanguagePicked and does not set the
                // language again; when no entry matches, nothing changes.
                if (this.languages[i] == language)
                {
                    this.currentLanguage = i;
                    this.dropdown.value = i;
                    break;
                }
            }
        }

        private void OnLanguagePicked(int language)
        {
            if (language == currentLanguage)
            {
                return;
            }

            currentLanguage = language;
            localization.Reference.SetLanguage(localization.Reference.GetLanguages()[language]);
        }

        public void OnBackButtonPressed()
        {
            dropdown.Hide();
        }
    }
}
