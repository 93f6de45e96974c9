/*
 * Shows a card's level, either through the localized cardinfo_level format or as a bare number.
 * The text is coloured by rarity, and the object is hidden for generated cards. Once a CardVisuals
 * is known, unavailable graphics halve the colour's alpha.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using Configs.Cards;
    using Framework.Attributes;
    using Framework.Localization;
    using Framework.Localization.UI;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public class FusionLevelDisplay : DataVisualizer<Item>, Scripts.Implementation.Graphics.CardVisualization.IOnCardVisualsChange
    {
        #region Inspector

        [SerializeField] private TMPro.TextMeshProUGUI text;
        /// <summary>
        /// Indexed by the Rarity value; a rarity past the end of the array keeps the text's current
        /// colour.
        /// </summary>
        [SerializeField] [EnumAsIndex(typeof(Rarity))] private Color[] rarityColors;
        [SerializeField] private bool localize = true;

        #endregion

        private static LocalizationKey levelKey = new LocalizationKey("cardinfo_level");

        private CardVisuals cardVisuals;

        protected override void OnDisplay()
        {
            // Generated cards hide the object, but the text is still set.
            gameObject.SetActive(!Item.IsGenerated);
            SetText();
        }

        private void SetText()
        {
            if (Item == null)
                return;

            // The localized string is a format string that receives the level as {0}.
            text.text = localize ? string.Format(levelKey.Localize(), Item.Level) : Item.Level.ToString();

            Color color = text.color;
            if (rarityColors.Length > (int) Item.Rarity)
                color = rarityColors[(int) Item.Rarity];

            // Only alpha changes here. For example, a rarity colour with alpha 1 drops to 0.5 when
            // graphics are unavailable.
            if (cardVisuals != null)
                color.a = cardVisuals.AvailableGraphics ? 1.0f : 0.5f;

            text.color = color;
        }

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            this.cardVisuals = cardVisuals;
            SetText();
        }
    }
}
