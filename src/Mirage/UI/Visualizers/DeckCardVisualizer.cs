/*
 * Shows a collection card as a deck-list row: its localized upper-case name, a background tinted
 * by kingdom and card type, and outline images that light up when the card can be upgraded.
 * OnInitialize stores the item as a CollectionCard, which OnDisplay and the upgrade check then
 * read, while the WildCard balance comes from the resource service. SetAlpha and Fade both drive
 * one CanvasGroup, and OnReset restores its alpha to 1 so a reused row starts fully visible.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Widgets;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.Resources;
using Pelsara.Pooling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class DeckCardVisualizer : DataVisualizer<IVisualizableAsCard>, IOnPool
    {
        private readonly ServiceReference<VisualsManager> visualsManager = Services.Get<VisualsManager>();
        private readonly ServiceReference<ILocalizationService> localization = Services.Get<ILocalizationService>();
        private readonly ServiceReference<IResourceService> resourceService = Services.Get<IResourceService>();
        [SerializeField] private Image backgroundImage;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Image[] outlineImages;
        [SerializeField] private Color upgradeGlow;
        [SerializeField] private Color fusionSoneGlow;

        private CollectionCard collectionCard;

        private Tweener fadeTween;

        protected override void OnInitialize(IVisualizableAsCard collectionCard)
        {
            // The cast is direct, so an item that is not a CollectionCard throws
            // InvalidCastException here.
            this.collectionCard = (CollectionCard)collectionCard;
        }

        public void OnPool()
        {
            Create();
        }

        protected override void OnDisplay()
        {
            nameText.text = localization.Reference.GetString(collectionCard.CardTemplate.LocalizationKey + "-name").ToUpper();
            SetBackgroundColor();
            SetHighlight();
        }

        protected override void OnReset()
        {
            base.OnReset();
            canvasGroup.alpha = 1f;
        }

        private void SetBackgroundColor()
        {
            backgroundImage.color = collectionCard.Kingdom.GetVisuals().GetCardColors(collectionCard.CardType).lightColor;
        }

        private void SetHighlight()
        {
            // Every outline gets the same colour and active state: fusionSoneGlow when stones are
            // still needed, upgradeGlow otherwise, and they are shown only when IsUpgradable
            // returns true.
            bool needsStones;
            bool upgradable = IsUpgradable(out needsStones);
            for (int i = 0; i < outlineImages.Length; i++)
            {
                outlineImages[i].color = needsStones ? fusionSoneGlow : upgradeGlow;
                outlineImages[i].gameObject.SetActive(upgradable);
            }
        }

        private bool IsUpgradable(out bool needsStones)
        {
            needsStones = false;
            // Level 5 counts as the cap and is never upgradable. Otherwise the cost is the missing
            // experience times the rarity's fuse ratio. For example, target 10, current 6 and
            // ratio 3 give 12 stones, which is upgradable with 15 WildCards and flagged as needing
            // stones. When current has reached target the cost is 0, so the card is upgradable at
            // any balance and uses upgradeGlow.
            if (Item.Level == 5)
            {
                return false;
            }

            int amount = resourceService.Reference.GetAmount<WildCard>();
            int ratio = GeneralConfig.GetFuseRatio(Item.Rarity);
            int stonesToUpgrade = Mathf.Max(0, collectionCard.TargetExperience - collectionCard.CurrentExperience) * ratio;
            needsStones = stonesToUpgrade != 0;
            return amount >= stonesToUpgrade;
        }

        public void SetAlpha(float alpha)
        {
            canvasGroup.alpha = alpha;
        }

        public void Fade(float duration, float alpha, float delay = 0)
        {
            // Completes the running fade before replacing it, so the alpha lands on its old target
            // instead of stopping partway.
            if (fadeTween != null)
            {
                fadeTween.Kill(true);
            }

            fadeTween = canvasGroup.DOFade(alpha, duration).SetDelay(delay);
        }
    }
}
