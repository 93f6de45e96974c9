/*
 * Shows a card's background sprite at the size the current CardVisuals reports, swapping sprites
 * when that size changes. When graphics are unavailable it tints the art with unavailableColor.
 * Art loads only once both an item and a CardVisuals are known, which can come through OnDisplay
 * or OnCardVisualsChange in either order. loadedVisuals records the resource currently held, so it
 * can be released before another is loaded and on release.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using Framework.ResourceAssets.Types;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public class CardVisualsArtDisplay : DataVisualizer<Item>, Scripts.Implementation.Graphics.CardVisualization.IOnCardVisualsChange
    {
        #region Inspector

        [SerializeField]
        private Image cardArtImage;

        [SerializeField]
        private Color unavailableColor;

        #endregion

        private CardVisuals cardVisuals;
        private CardVisuals.Size loadedSize;
        /// <summary>
        /// The resource whose Get was last called with this component; null when nothing is held.
        /// </summary>
        private ResourceSprite loadedVisuals;

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            this.cardVisuals = cardVisuals;
            LoadArt();

            // Without an item the tint is left alone, but the stored cardVisuals is used on the
            // next display.
            if (Item == null)
                return;

            // White is the tint for available graphics; the image colour leaves the art untinted
            // rather than darkening it.
            cardArtImage.color = cardVisuals.AvailableGraphics ? Color.white : unavailableColor;
        }

        protected override void OnDisplay()
        {
            LoadArt();
        }

        private void LoadArt()
        {
            if (Item == null || cardVisuals == null)
                return;

            ResourceSprite sprite = null;
            // A size other than Small or Big leaves sprite null. That releases any current art and
            // shows nothing.
            switch (cardVisuals.CurrentSize)
            {
                case CardVisuals.Size.Small:
                    sprite = Item.Visuals.CardBackgroundSmall;
                    break;
                case CardVisuals.Size.Big:
                    sprite = Item.Visuals.CardBackgroundBig;
                    break;
            }

            // If this resource is already loaded, skipping avoids a second Get that would need its
            // own Unload.
            if (loadedVisuals == sprite)
                return;
            UnloadArt();

            if (sprite == null)
                return;

            cardArtImage.sprite = sprite.Get(this);
            loadedVisuals = sprite;
            loadedSize = cardVisuals.CurrentSize;
        }

        protected override void OnRelease()
        {
            UnloadArt();
        }

        private void UnloadArt()
        {
            if (loadedVisuals != null)
            {
                cardArtImage.sprite = null;
                loadedVisuals.Unload(this);
                loadedVisuals = null;
            }

            loadedSize = CardVisuals.Size.None;
        }
    }
}
