/*
 * Shows an outline around a card while it is highlighted and playable, and fades the outline
 * images' colour with DOTween. Initialization sets the images to the default colour and hides the
 * outline. Display only re-evaluates the outline for client Card items that have an owner.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using DG.Tweening;
    using DeckVisualization;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    /// <summary>
    /// This class handles displaying outlines on cards
    /// </summary>
    public class OutlineDisplay : DataVisualizer<Item>
    {
        #region Inspector

        [SerializeField]
        private CardVisuals cardVisuals;

        [SerializeField]
        private Color defaultColor;

        [SerializeField]
        private Image[] outlineImages;

        [SerializeField]
        private float colorLerpDuration = 1.0f;

        #endregion

        protected override void OnInitialize(Item item)
        {
            // Colours are set instantly here, unlike SetColor, which fades them.
            for (int i = 0; i < outlineImages.Length; i++)
                outlineImages[i].color = defaultColor;

            gameObject.SetActive(false);
        }

        protected override void OnDisplay()
        {
            Mirage.Client.Cards.Card card = Item as Mirage.Client.Cards.Card;
            // For items that are not client cards, or cards without an owner, the outline's
            // visibility stays as it was.
            if (card == null || card.Owner == null)
                return;

            EnableOutline(card.IsHighlightActive() && card.IsCardPlayable());
        }

        public void EnableOutline(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void SetColor(Color color)
        {
            for (int i = 0; i < outlineImages.Length; i++)
                outlineImages[i].DOColor(color, colorLerpDuration);
        }

        public void ResetColor()
        {
            SetColor(defaultColor);
        }
    }
}
