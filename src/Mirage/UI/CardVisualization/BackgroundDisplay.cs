/*
 * Tints a card background's material with dark, highlight and glow colours. These come from the
 * card's kingdom visuals for its card type, or from the fixed unavailableColor set when graphics
 * are unavailable. Subclasses supply ConvertItem to turn the bound item into a card. OnCreate
 * gives the image its own material copy, and colours are reapplied on each display and each
 * card-visuals change.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using System;
    using Configs.Decks;
    using DeckVisualization;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;
    using Object = UnityEngine.Object;

    public abstract class BackgroundDisplay<T> : DataVisualizer<T, Item>, Scripts.Implementation.Graphics.CardVisualization.IOnCardVisualsChange
    {
		#region Inspector

        [SerializeField] private Image image;
        [SerializeField] private DeckVisualsDataItem.CardColors unavailableColor;

        #endregion

        private DeckVisualsDataItem.CardColors cardColor;
        private CardVisuals cardVisuals;
        private Material material;

        protected override void OnCreate()
        {
            if (image == null)
                return;

            // Working on a copy keeps colour changes on this image from altering the material that
            // other images share.
            material = Instantiate(image.material);
            image.material = material;
        }

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            this.cardVisuals = cardVisuals;
            SetColor();
        }

        protected override void OnDisplay()
        {
            SetColor();
        }

        private void SetColor()
        {
            // With no material (no image) or no bound item there is nothing to tint. A cardVisuals
            // passed in is still stored for the next display.
            if (material == null || Item == null)
                return;

            // A null cardVisuals counts as available, so kingdom colours are used until a change
            // reports unavailable graphics.
            cardColor = cardVisuals == null || cardVisuals.AvailableGraphics ? ConvertItem().Kingdom.GetVisuals().GetCardColors(ConvertItem().CardType) : unavailableColor;
            material.SetColor("_DarkColor", cardColor.darkColor);
            material.SetColor("_HighlightColor1", cardColor.lightColor);
            material.SetColor("_HighlightColor2", cardColor.glowColor);
        }
    }
}
