/*
 * Tab button for one shop page. It shows the page's localized title, icon and new-item badge, and
 * animates the color, height and text fade according to whether the page is active. Clicking
 * raises OnClick, which the tabs panel uses to move to the page. OnWindowShow makes the text
 * transparent so it can fade in.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Visualizers;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ShopCategoryPageTab : DataVisualizer<ShopCategoryPage>, IOnWindowShow
    {
        #region Fields
        [SerializeField]
        private Color activeTabColor = Color.white;
        [SerializeField]
        private Color inactiveTabColor = Color.white;
        [SerializeField]
        private TextMeshProUGUI text;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Button button;
        [SerializeField]
        private GameObject notification;
        [SerializeField]
        private float activeY;
        [SerializeField]
        private float inactiveY;

        /// <summary>
        /// The badge's height above the active icon position, measured once in Awake so the badge
        /// keeps the same gap in both states.
        /// </summary>
        private float notificationYOffset;
        #endregion

        #region Services
        private ServiceReference<ILocalizationService> localization;
        #endregion

        #region Events
        public event Action OnClick;
        #endregion

        private Sequence sequence;

        private void Awake()
        {
            // The button listener stays fixed and forwards to OnClick, whose subscribers change as
            // tabs are reset and bound again.
            button.onClick.AddListener(() =>
            {
                if (OnClick != null)
                {
                    OnClick();
                }
            });

            // Computed from the prefab's layout before any tween moves the badge.
            notificationYOffset = notification.transform.localPosition.y - activeY;
        }

        public void OnWindowShow()
        {
            var color = text.color;
            color.a = 0f;
            text.color = color;
        }

        protected override void OnDisplay()
        {
            // Killing the earlier sequence keeps two animations from driving the same properties
            // at once.
            if (sequence != null)
            {
                sequence.Kill();
            }

            notification.gameObject.SetActive(Item.HasNewItems());

            // The key comes from the lowercased title; for example, the Packs page looks up
            // "shop-page-packs".
            text.text = localization.Reference.GetString("shop-page-" + Item.Title.ToLower());

            iconImage.sprite = Item.BarIcon;
            iconImage.SetNativeSize();

            iconImage.color = Item.Active ? activeTabColor : inactiveTabColor;

            // The four tweens run together over 0.2 seconds, moving the icon color and height, the
            // badge height and the text alpha to 1 when active or 0 when inactive.
            sequence = DOTween.Sequence();
            sequence.Append(iconImage.DOColor(Item.Active ? activeTabColor : inactiveTabColor, 0.2f));
            sequence.Join(iconImage.transform.DOLocalMoveY(Item.Active ? activeY : inactiveY, 0.2f));

            sequence.Join(notification.transform.DOLocalMoveY(Item.Active ? activeY + notificationYOffset : inactiveY + notificationYOffset, 0.2f));

            sequence.Join(text.DOFade(Item.Active ? 1f : 0f, 0.2f));
        }

        protected override void OnReset()
        {
            // Clears subscribers so a reused tab doesn't call handlers bound to a previous page.
            OnClick = null;
        }
    }
}
