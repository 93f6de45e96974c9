/*
 * Lists the frame-rate preferences from FrameRateUtil in a TextMeshPro dropdown and stores the
 * picked one in FrameRateUtil.FrameRate. Start attaches the value-changed listener and OnDestroy
 * removes it. OnWindowShow rebuilds the options each time the window opens and selects the entry
 * equal to the current preference. Options follow the order of FrameRateUtil.FrameRatePreferences,
 * so an option's position is also its index into that array, which is how OnFrameRatePicked maps a
 * pick back to a preference.
 */
using Scripts.Utilities;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class FrameRateDropdown : MonoBehaviour, IOnWindowShow, IOnBackButtonPressed
    {
        [SerializeField]
        private TMPro.TMP_Dropdown dropdown;

        [SerializeField]
        private TMPro.TextMeshProUGUI currentLabel;

        /// <summary>
        /// Index of the option that matches the stored preference; it stays -1 until OnWindowShow
        /// finds a match.
        /// </summary>
        private int selectedIndex = -1;

        private ServiceReference<UserDataService> userDataService;
        private ServiceReference<ILocalizationService> localization;

        public void Start()
        {
            dropdown.onValueChanged.AddListener(OnFrameRatePicked);
        }

        private void OnDestroy()
        {
            dropdown.onValueChanged.RemoveAllListeners();
        }

        private int GetSelectionCount()
        {
            return FrameRateUtil.FrameRatePreferences.Length;
        }

        private FrameRateUtil.FrameRatePreference GetSelection(int index)
        {
            return FrameRateUtil.FrameRatePreferences[index];
        }

        private string GetSelectionText(FrameRateUtil.FrameRatePreference preference)
        {
            return FrameRateUtil.GetString(localization, preference);
        }

        public void OnWindowShow()
        {
            dropdown.Hide();

            dropdown.ClearOptions();

            for (int i = 0; i < GetSelectionCount(); i++)
            {
                FrameRateUtil.FrameRatePreference preference = GetSelection(i);
                dropdown.options.Add(new TMPro.TMP_Dropdown.OptionData(GetSelectionText(preference)));
                if (FrameRateUtil.FrameRate == preference)
                {
                    // This is recorded before dropdown.value is assigned, so a value-changed
                    // callback raised by that assignment reaches OnFrameRatePicked with an equal
                    // index and returns without writing the preference again.
                    selectedIndex = i;
                    dropdown.value = i;
                }
            }

            UpdateDisplayedValue();
        }

        private void UpdateDisplayedValue()
        {
            currentLabel.text = dropdown.options[dropdown.value].text;
        }

        private void OnFrameRatePicked(int index)
        {
            if (index == selectedIndex)
            {
                return;
            }

            selectedIndex = index;
            FrameRateUtil.FrameRate = GetSelection(selectedIndex);
            UpdateDisplayedValue();
        }

        public void OnBackButtonPressed()
        {
            dropdown.Hide();
        }
    }
}
