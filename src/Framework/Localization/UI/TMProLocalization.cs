using Pelsara.Framework.Core.ServiceLocator;
using TMPro;
using UnityEngine;

namespace Pelsara.Framework.Localization.UI
{
    /// <summary>
    /// Shows its key localized on the text of its object, again whenever the key or the language
    /// changes while it is enabled.
    /// </summary>
    public class TMProLocalization : MonoBehaviour
    {
        [SerializeField]
        private LocalizationKey key;

        private ServiceReference<ILocalizationService> localization;

        public LocalizationKey Key
        {
            set
            {
                key = value;
                UpdateText();
            }
        }

        private void OnEnable()
        {
            localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;
            UpdateText();
        }

        private void OnDisable()
        {
            localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
        }

        private void OnLanguageChanged(ILocalizationService localization)
        {
            UpdateText();
        }

        private void UpdateText()
        {
            GetComponent<TMP_Text>().text = key.Localize();
        }
    }
}
