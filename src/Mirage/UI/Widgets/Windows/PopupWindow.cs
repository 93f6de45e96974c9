/*
 * Popup frame that other widgets style through its setters: height, header tint, title text and
 * color, one decorative graphic and close button visibility. When requested, the title is
 * localized through the service locator on each call. An empty title hides the whole header.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;

namespace Pelsara.Mirage.UI.Widgets.Windows
{
    public class PopupWindow : MonoBehaviour
    {
        [SerializeField] Button closeButton;
        [SerializeField] RectTransform windowRect;
        [SerializeField] GameObject header;
        [SerializeField] Transform popupGraphicsRoot;
        [SerializeField] Image[] headerGraphics;
        [SerializeField] TextMeshProUGUI titleLabel;

        /// <summary>
        /// When no button is assigned, this falls back to the first Button found among the children
        /// and caches it for later calls.
        /// </summary>
        public Button CloseButton
        {
            get
            {
                if (closeButton == null)
                {
                    closeButton = this.GetComponentInChildren<Button>();
                }

                return closeButton;
            }
        }

        public void SetHeight(float height)
        {
            // The width delta is fixed at -40 whatever the input; only the height varies.
            windowRect.sizeDelta = new Vector2(-40.0f, height);
        }

        public void SetHeaderColor(Color color)
        {
            for (int i = 0; i < headerGraphics.Length; i ++)
            {
                headerGraphics[i].color = color;
            }
        }

        public void SetTitle(string title, bool localize)
        {
            header.SetActive(!string.IsNullOrEmpty(title));

            if (titleLabel != null)
            {
                ILocalizationService localization = ServiceLocator.Service<ILocalizationService>.Instance;

                titleLabel.text = (localization == null || !localize) ? title : localization.GetString(title);
            }
        }

        public void SetTitleColor(Color titleColor)
        {
            if (titleLabel != null)
            {
                titleLabel.color = titleColor;
            }
        }

        public void ShowPopupGraphic(GameObject prefab)
        {
            // Existing children of the graphics root are destroyed first, so repeated calls
            // replace the graphic rather than stack copies.
            ClearPopupGraphic();

            if (prefab != null)
            {
                Instantiate(prefab, popupGraphicsRoot);
            }
        }

        public void ClearPopupGraphic()
        {
            popupGraphicsRoot.DestroyAllChildren(!Application.isPlaying);
        }

        public void SetCloseButtonActive(bool activate)
        {
            this.CloseButton.gameObject.SetActive(activate);
        }
    }
}
