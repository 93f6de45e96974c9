/*
 * Configures a button with an optional label and image and plays a random sound from its audio
 * group on click. Callers can set each piece individually through setters that do nothing when
 * their target reference is missing. Alternatively, SetData attaches a callback and a label,
 * localizing the label on request, and ResetData strips them before reuse.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class TextButton : MonoBehaviour
    {
        public AudioGroup OnClickAudio
        {
            get => onClickAudio;
            set => onClickAudio = value;
        }
        
        [SerializeField]
        private AudioGroup onClickAudio;
        
        private ServiceReference<ILocalizationService> localization;

        private void Awake()
        {
            // Goes through the lazy Button property, so a button found in the children is wired
            // even when none was assigned in the Inspector.
            Button.onClick.AddListener(PlaySound);
        }
        
        private void PlaySound()
        {
            onClickAudio.PlayRandom();
        }
        
        [SerializeField]
        private Button button;
        public Button Button
        {
            get
            {
                // Searches the children only while the field is empty and caches the result, so
                // later calls skip the search.
                if (button == null)
                {
                    button = GetComponentInChildren<Button>();
                }
                
                return button;
            }
        }
        
        [SerializeField]
        private TextMeshProUGUI textField;
        
        [SerializeField]
        private Image image;
        
        public void SetText(string text)
        {
            if (textField == null)
            {
                return;
            }
            
            // Null or empty text hides the label object; the previous text stays in place, just
            // hidden.
            textField.gameObject.SetActive(!string.IsNullOrEmpty(text));
            
            if (!string.IsNullOrEmpty(text))
            {
                textField.text = text;
            }
        }

        public void SetBackground(Sprite sprite)
        {
            // Checks the raw field rather than the Button property, so a button that has never
            // been looked up is left unchanged.
            if (button == null)
            {
                return;
            }

            button.image.sprite = sprite;
        }

        public void SetLabelColor(Color color)
        {
            if (textField == null)
            {
                return;
            }
            
            textField.color = color;
        }
        
        public void SetImage(Sprite sprite)
        {
            if (image == null)
            {
                return;
            }

            // A null sprite hides the image and keeps its previous sprite assigned.
            image.gameObject.SetActive(sprite != null);
            if (sprite != null)
            {
                image.sprite = sprite;
            }
        }
        
        public void SetImageColor(Color color)
        {
            if (image == null)
            {
                return;
            }
            
            image.color = color;
        }

        public void SetColor(Color color)
        {
            if (textField == null)
            {
                return;
            }

            textField.color = color;
        }
        
        public void SetData(ButtonData buttonData)
        {
            // Each call adds another listener, so calling SetData twice without ResetData in
            // between makes one click run both callbacks.
            button.onClick.AddListener(
                () =>
                {
                    buttonData.Callback();
                }
            );

            if (buttonData.Localize)
            {
                // The label is treated as a localization key here, and null is passed as the
                // second argument.
                textField.text = localization.Reference.GetString(buttonData.Label, null);
            }
            else
            {
                textField.text = buttonData.Label;
            }
        }
        
        public void ResetData()
        {
            // RemoveAllListeners also drops the click-sound listener that Awake added through
            // AddListener.
            button.onClick.RemoveAllListeners();
            textField.text = "";
        }
    }
}
