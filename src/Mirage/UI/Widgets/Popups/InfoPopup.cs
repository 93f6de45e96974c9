/*
 * Shows an information popup described by an InfoPopupData and sends its clicks back to callbacks
 * carried in that data. Display stores the data, styles the shared popup window, localizes and
 * formats the message, attaches optional extra content and fills up to two buttons. When the first
 * button is the only one, an alternate first button is shown in its place. Awake connects the
 * close button and the three buttons; their handlers read the stored data, so Display must run
 * before any click or back press.
 */
using System;
using UnityEngine;
using TMPro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Windows;

namespace Pelsara.Mirage.UI.Widgets.Popups
{
    public class InfoPopup : MonoBehaviour, IOnBackButtonPressed
    {
        [SerializeField] TextMeshProUGUI messageText = default;
        [SerializeField] PopupWindowSubPrefab popupWindow = default;
        [SerializeField] TextButtonSubPrefab button1 = default, button2 = default, button1Alternate = default;
        [SerializeField] Transform additionalContentRoot = default;
        [Header("Default Button Data Settings")]
        [SerializeField] Color defaultImageColor;
        [SerializeField] Color defaultLabelColor;

        [SerializeField] Sprite defaultButtonBackground = default;

        /// <summary>
        /// Set by Display and read by every click handler and by OnBackButtonPressed.
        /// </summary>
        InfoPopupData displayedData;

        /// <summary>
        /// When this reference does not resolve, the message and the button labels are shown as
        /// their raw strings.
        /// </summary>
        ServiceReference<ILocalizationService> localization = default;

        public bool CloseButtonActive
        {
            get { return popupWindow.Instance.CloseButton.isActiveAndEnabled; }
        }

        private void Awake()
        {
            popupWindow.Instance.CloseButton.onClick.AddListener(OnCloseButtonClick);
            button1.Instance.Button.onClick.AddListener(OnButton1Click);
            button2.Instance.Button.onClick.AddListener(OnButton2Click);
            // The alternate variant reuses OnButton1Click, so whichever first button is visible
            // dispatches Button1's callback.
            button1Alternate.Instance.Button.onClick.AddListener(OnButton1Click);
        }

        private void OnCloseButtonClick()
        {
            displayedData.CloseCallback.Dispatch();
        }

        private void OnButton1Click()
        {
            if (displayedData.Button1 != null)
            {
                displayedData.Button1.Callback.Dispatch();
            }
        }

        private void OnButton2Click()
        {
            if (displayedData.Button2 != null)
            {
                displayedData.Button2.Callback.Dispatch();
            }
        }

        public void Display(InfoPopupData data)
        {
            displayedData = data;

            popupWindow.Instance.ShowPopupGraphic(data.PopupGraphicPrefab);
            popupWindow.Instance.SetHeaderColor(data.HeaderColor);
            popupWindow.Instance.SetTitle(data.Title, data.LocalizeTitle);
            popupWindow.Instance.SetTitleColor(data.TitleColor);

            // We need the gap between the close button and the header, so reposition when we have something slammed to the top of the menu
            popupWindow.Instance.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition = data.PopupGraphicPrefab != null ? new Vector3(0.0f, -125.0f) : Vector3.zero;

            string updatedMessage = data.Message;

            // Format arguments are applied only on the localized path and only in play mode; a
            // message that is not localized keeps any placeholders exactly as written.
            if (localization.Reference != null && data.LocalizeMessage)
            {
                updatedMessage = localization.Reference.GetString(updatedMessage);

                if (Application.isPlaying && data.MessageFormatArguments.Length > 0)
                {
                    updatedMessage = string.Format(updatedMessage, data.MessageFormatArguments);
                }
            }

            // The appendage is added after localization and formatting, so it is never translated
            // or formatted.
            messageText.text = updatedMessage + data.MessageAppendage;

            popupWindow.Instance.CloseButton.gameObject.SetActive(data.ShowCloseButton);

            additionalContentRoot.gameObject.SetActive(data.AdditionalContent != null);

            if (data.AdditionalContent != null)
            {
                data.AdditionalContent.transform.SetParent(additionalContentRoot);
            }

            DisplayButtonData(button1, data.Button1Enabled, data.Button1);
            DisplayButtonData(button2, data.Button2Enabled, data.Button2);
            DisplayButtonData(button1Alternate, data.Button1Enabled, data.Button1);

            // The alternate layout applies when only the first button is enabled. With
            // Button1Enabled true and Button2Enabled false, button1 is hidden and button1Alternate
            // is shown. With both enabled, button1 is shown and the alternate is hidden.
            bool alternate = data.Button1Enabled && !data.Button2Enabled;

            // These activations run after DisplayButtonData and override the SetActive it made for
            // both first-button variants.
            button1.gameObject.SetActive(data.Button1Enabled && !alternate);
            button1Alternate.gameObject.SetActive(alternate);
        }

        private void DisplayButtonData(TextButtonSubPrefab button, bool enabled, ButtonData data)
        {
            button.gameObject.SetActive(enabled);

            if (enabled)
            {
                // A null background falls back to the serialized default sprite; label and image
                // colors fall back to their defaults the same way when null.
                Sprite buttonBackground = data.Background == null ? defaultButtonBackground : data.Background;

                button.Instance.SetBackground(buttonBackground);

                string label = localization.Reference == null || !data.Localize ? data.Label : localization.Reference.GetString(data.Label);

                // In play mode the label always goes through string.Format, even with no
                // arguments, so braces in a label are read as format placeholders.
                if (Application.isPlaying)
                {
                    label = string.Format(label, data.LabelFormatArguments);
                }

                button.Instance.SetText(label);
                button.Instance.SetLabelColor(data.LabelColor ?? defaultLabelColor);
                button.Instance.SetImage(data.Image);
                button.Instance.SetImageColor(data.ImageColor ?? defaultImageColor);
            }
        }

        public void OnBackButtonPressed()
        {
            // The order is: close if the close button is shown; otherwise the second button if it
            // has data and is visible; otherwise the first button if it has data and either
            // variant is visible. If none of these holds, nothing happens.
            if (displayedData.ShowCloseButton)
            {
                this.OnCloseButtonClick();
            }
            else if (displayedData.Button2 != null && button2.Instance.gameObject.activeInHierarchy)
            {
                this.OnButton2Click();
            }
            else if (displayedData.Button1 != null && (button1.Instance.gameObject.activeInHierarchy || button1Alternate.Instance.gameObject.activeInHierarchy))
            {
                this.OnButton1Click();
            }
        }
    }
}
