/*
 * Wraps a TextMesh Pro input field. Every value change is rebroadcast through OnInputChangedEvent,
 * and text and placeholder accessors are exposed for direct use or through InputFieldData.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Utilities;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class InputField : MonoBehaviour
    {
        public event Action<string> OnInputChangedEvent;
        
        [SerializeField]
        private TMP_InputField inputField;

        private ServiceReference<ILocalizationService> localization;

        public void Awake()
        {
            // Each edit the TMP field reports is forwarded with the full new text, not just the
            // changed part.
            inputField.onValueChanged.AddListener((newValue) =>
            {
                OnInputChangedEvent.Dispatch(newValue);
            });
        }

        public void SetPlaceholderText(string placeholderText)
        {
            // A missing field reference makes this a no-op rather than an exception.
            if (inputField == null)
            {
                return;
            }
            (inputField.placeholder as TMP_Text).text = string.IsNullOrEmpty(placeholderText) ? "" : placeholderText;
        }
        
        public void SetData(InputFieldData inputFieldData)
        {
            SetPlaceholderText(inputFieldData.PlaceholderText);
        }

        public string GetText()
        {
            return inputField.text;
        }
        
        public void SetText(string text)
        {
            inputField.text = text;
        }
        
        public void ResetData()
        {
            SetPlaceholderText("");
        }
    }
}
