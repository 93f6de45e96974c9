/*
 * Localizes a world-space TextMeshPro label from a key set in the inspector: the key is built once
 * in Awake, and the text is rewritten every time the component is enabled.
 */
using Pelsara.Framework.Localization.UI;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class LocalizeTextMesh : MonoBehaviour
    {
        [SerializeField]
        private TextMeshPro textMesh;

        [SerializeField]
        private string keyString;

        private LocalizationKey key;

        private void Awake()
        {
            this.key = new LocalizationKey(this.keyString);
        }

        private void OnEnable()
        {
            this.textMesh.text = this.key.Localize();
        }
    }
}
