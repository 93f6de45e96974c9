/*
 * Shows a card's mana cost as text and recolours it. A comparison with another card gives the
 * increased or decreased colour, and unavailable graphics give the unavailable colour. The label's
 * own colour becomes the default at creation, and reset restores it.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public class CostDisplay : DataVisualizer<Item>, IShowCardDifferences, Scripts.Implementation.Graphics.CardVisualization.IOnCardVisualsChange
    {
        #region Inspector

        [SerializeField]
        private TMPro.TextMeshProUGUI label;

        [SerializeField]
        private Color defaultColor;

        [SerializeField]
        private Color increasedColor;

        [SerializeField]
        private Color decreasedColor;

        [SerializeField]
        private Color unavailableColor;

        #endregion

        private void OnManaChanged()
        {
            Display();
        }

        protected override void OnCreate()
        {
            // The inspector defaultColor is replaced by the colour the label already has.
            if (label != null)
                defaultColor = label.color;
        }

        protected override void OnDisplay()
        {
            if (label != null)
                label.text = Item.ManaCost.ToString();
        }

        public void ShowDifferencesBetween(Item other)
        {
            if (label == null)
                return;

            int cost = Item.ManaCost;
            int otherCost = other.ManaCost;
            // Equal costs leave the colour as it is, so a colour from an earlier comparison stays
            // until reset.
            if (cost == otherCost)
                return;

            // A higher cost than the other card shows decreasedColor. For example, cost 5 against
            // 3 gives decreasedColor, and 2 against 3 gives increasedColor.
            label.color = cost > otherCost ? decreasedColor : increasedColor;
        }

        protected override void OnReset()
        {
            if (label != null)
                label.color = defaultColor;
        }

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            label.color = cardVisuals.AvailableGraphics ? defaultColor : unavailableColor;
        }
    }
}
