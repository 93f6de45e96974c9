/*
 * Sub-prefab wrapper for InputField that applies its serialized placeholder text once the instance
 * is created and forwards text reads to that instance.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class InputFieldSubPrefab : SubPrefab<InputField>
    {
        [SerializeField]
        protected string placeholderText;
        
        public override void OnInstantiate()
        {
            Instance.SetPlaceholderText(placeholderText);
        }

        public string GetText()
        {
            return Instance.GetText();
        }
    }
}
