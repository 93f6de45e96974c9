/*
 * Shows a sprite for the card's rarity and hides the object for generated cards.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using Configs.Cards;
    using Framework.Attributes;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public class RarityDisplay : DataVisualizer<Item>
    {
        #region Inspector

        [SerializeField] private Image rarityImage;
        [SerializeField] [EnumAsIndex(typeof(Rarity))] private Sprite[] raritySprites;

        #endregion

        protected override void OnDisplay()
        {
            gameObject.SetActive(!Item.IsGenerated);
            // The Rarity value indexes raritySprites directly, so the array needs an entry for
            // every rarity value.
            rarityImage.sprite = raritySprites[(int) Item.Rarity];
        }
    }
}
