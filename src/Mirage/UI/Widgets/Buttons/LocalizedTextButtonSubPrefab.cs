/*
 * Treats the inherited text value as a localization key. In play mode it subscribes to language
 * changes, sets the translated text and the inherited sprite on the instance, and unsubscribes
 * when destroyed.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class LocalizedTextButtonSubPrefab : TextButtonSubPrefab
    {
        private ServiceReference<ILocalizationService> localization;

        public override void OnInstantiate()
        {
            // Outside play mode it returns before the localization service is reached or any event
            // is subscribed.
            if(!UnityEngine.Application.isPlaying)
                return;
            // Removed again in OnDestroy.
            localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;
            // Called once directly, so the text is right before any language change fires.
            OnLanguageChanged(localization.Reference);
            Instance.SetImage(sprite);
        }

        private void OnDestroy()
        {
            // Reads CachedReference and null-checks it, so destroying an instance with no cached
            // service does nothing.
            if (localization.CachedReference != null)
            {
                localization.CachedReference.OnLanguageChangeEvent -= OnLanguageChanged;
            }
        }

        private void OnLanguageChanged(ILocalizationService localization)
        {
            Instance.SetText(localization.GetString(text));
        }
    }
}
