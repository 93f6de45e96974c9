/*
 * Loads a card's big or small background sprite into an image when it is displayed, and unloads it
 * on reset. The size comes from an inspector setting. The loaded flag pairs each Get with one
 * Unload, so repeated displays don't load twice.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public abstract class CardArtDisplay<T> : DataVisualizer<T, Item>
    {
        #region Inspector

        [SerializeField] private Image cardArtImage;
        [SerializeField] private CardVisuals.Size size;

        #endregion

        /// <summary>
        /// True between a completed LoadArt and its UnloadArt; it guards against a double load or a
        /// double unload.
        /// </summary>
        private bool loaded;

        protected override void OnDisplay()
        {
            LoadArt();
        }

        protected override void OnReset()
        {
            UnloadArt();
        }

        private void LoadArt()
        {
            if (loaded)
                return;
            if (Item == null)
                return;

            loaded = true;
            if (size == CardVisuals.Size.Big)
            {
                // Get(this) registers this component with the resource. The matching Unload below
                // picks the resource by size again, so size must be the same at both times.
                cardArtImage.sprite = ConvertItem().Visuals.CardBackgroundBig.Get(this);
                return;
            }

            cardArtImage.sprite = ConvertItem().Visuals.CardBackgroundSmall.Get(this);
        }

        private void UnloadArt()
        {
            if (!loaded)
                return;
            if (Item == null)
                return;

            loaded = false;
            // The sprite is cleared before the resource is released, so the image no longer points
            // at unloaded art.
            cardArtImage.sprite = null;
            if (size == CardVisuals.Size.Big)
            {
                ConvertItem().Visuals.CardBackgroundBig.Unload(this);
                return;
            }

            ConvertItem().Visuals.CardBackgroundSmall.Unload(this);
        }
    }
}
