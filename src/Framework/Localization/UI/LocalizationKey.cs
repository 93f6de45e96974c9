using System;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.Localization.UI
{
    /// <summary>
    /// A key of the localization service, localized in the language current at the call.
    /// </summary>
    [Serializable]
    public struct LocalizationKey
    {
        [SerializeField]
        private string key;

        public LocalizationKey(string key)
        {
            this.key = key;
        }

        public string Localize()
        {
            return Service<ILocalizationService>.Instance.GetString(key);
        }
    }
}
