/*
 * Sets the text of a TextMeshPro label in one of two ways: SetKey gives the TMProLocalization
 * component a new LocalizationKey, while ForceText writes a literal string straight into the text
 * mesh.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class LocalizationPrefab : MonoBehaviour
    {
        [SerializeField]
        private TMProLocalization localization;

        [SerializeField]
        private TextMeshProUGUI textMesh;

        public void SetKey(string key)
        {
            localization.Key = new LocalizationKey(key);
        }

        public void ForceText(string text)
        {
            textMesh.text = text;
        }
    }
}
