/*
 * Swaps a UI graphic's material by card rarity. It uses materialToSet when the card's Rarity
 * equals setOnRarity and otherRarityMaterial for every other rarity. With no item bound, the
 * material is left unchanged.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using Configs.Cards;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    public class MaterialOnRarity : DataVisualizer<IVisualizableAsCard>
    {
        [SerializeField]
        private Rarity setOnRarity;

        [SerializeField]
        private Material materialToSet;

        [SerializeField]
        private Material otherRarityMaterial;

        [SerializeField]
        private Graphic uiGraphic;

        protected override void OnDisplay()
        {
            if (Item == null)
                return;

            uiGraphic.material = Item.Rarity == setOnRarity ? materialToSet : otherRarityMaterial;
        }
    }
}
