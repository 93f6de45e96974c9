/*
 * Offers, in a TextMeshPro dropdown, the Unity quality levels that have a localized label, and
 * saves the picked level to option data before applying it. The option list is rebuilt when the
 * window is initialized, on every show and whenever the language changes. Each rebuild records the
 * Unity quality index behind each option. On window initialization the saved level, or the current
 * one when none is stored, is applied to QualitySettings.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Windows.Options;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class QualityDropdown : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
    {
        private ServiceReference<StormboundLocalizationService> localization;

        [SerializeField]
        private TMPro.TMP_Dropdown dropdown;

        [SerializeField]
        private TMPro.TextMeshProUGUI currentLabel;

        /// <summary>
        /// Only quality names present here become options, matched by exact name. For example, the
        /// names Very Low, Low, Medium, High and Ultra give three options whose quality indexes are
        /// 1, 2 and 3.
        /// </summary>
        private Dictionary<string, string> qualityLevelToLocalizationKey = new Dictionary<string, string>() {
            { "Low", "options_quality_low" },
            { "Medium", "options_quality_medium" },
            { "High", "options_quality_high" }
        };

        /// <summary>
        /// Unity quality index for each option position.
        /// </summary>
        private List<int> optionQualityIndexes = new List<int>();

        private ServiceReference<UserDataService> userDataService;

        public void Start()
        {
            dropdown.onValueChanged.AddListener(OnQualityLevelPicked);

            localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;
        }

        /// <summary>
        /// Rebuilds the list so the option labels follow the new language.
        /// </summary>
        private void OnLanguageChanged(ILocalizationService obj)
        {
            RepopulateOptions();
        }

        private void OnDestroy()
        {
            dropdown.onValueChanged.RemoveAllListeners();
            localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
        }

        public void OnWindowInitialized(Pelsara.Framework.UserInterface.Window window)
        {
            // The options are built before the saved level is applied, so the selection can lag
            // until RepopulateOptions runs again on window show.
            RepopulateOptions();
            UpdateQualityAccordingToSaveData();
        }

        public void OnWindowShow()
        {
            dropdown.Hide();
            RepopulateOptions();
        }

        private void RepopulateOptions()
        {
            dropdown.ClearOptions();
            optionQualityIndexes.Clear();

            for(int i = 0; i < QualitySettings.names.Length; i++)
            {
                // Skipped names shift the option positions, so each option's quality index is
                // recorded separately.
                if(this.qualityLevelToLocalizationKey.ContainsKey(QualitySettings.names[i]))
                {
                    var key = this.qualityLevelToLocalizationKey[QualitySettings.names[i]];
                    dropdown.options.Add(new TMPro.TMP_Dropdown.OptionData(localization.Reference.GetString(key)));
                    optionQualityIndexes.Add(i);
                    if(i == QualitySettings.GetQualityLevel())
                    {
                        // The option just added is selected.
                        dropdown.value = dropdown.options.Count - 1;
                    }
                }
            }

            UpdateDisplayedValue();
        }

        private void UpdateDisplayedValue()
        {
            // There are no options when no quality name matched the map, and indexing would then
            // fail.
            if(dropdown.options.Count == 0)
            {
                return;
            }

            currentLabel.text = dropdown.options[dropdown.value].text;
        }

        private static void UpdateQualityAccordingToSaveData()
        {
            // Falls back to the level already active when nothing is saved, which re-applies that
            // level unchanged.
            int value = Data.DataStorage<OptionsDataKey>.GetData<int>(OptionsDataKey.QualityLevel,
                                                                            QualitySettings.GetQualityLevel());

            QualitySettings.SetQualityLevel(value);
        }

        private void OnQualityLevelPicked(int index)
        {
            // The quality index of the picked option is saved as the quality level and then applied
            // through the same load path used at startup.
            Data.DataStorage<OptionsDataKey>.SetData(OptionsDataKey.QualityLevel, optionQualityIndexes[index]);
            dropdown.value = index;
            UpdateQualityAccordingToSaveData();
            UpdateDisplayedValue();
        }

        public void OnBackButtonPressed()
        {
            dropdown.Hide();
        }
    }
}
