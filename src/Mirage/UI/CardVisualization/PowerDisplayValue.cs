/*
 * Shows a building card's strength as text and hides itself for any other card. The text turns
 * unavailableColor when card graphics are unavailable.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public class PowerDisplayValue : DataVisualizer<Item>, Scripts.Implementation.Graphics.CardVisualization.IOnCardVisualsChange
    {
        #region Inspector

        [SerializeField]
        private TMPro.TextMeshProUGUI label;
        
        [SerializeField]
        private Color defaultColor;

        [SerializeField]
        private Color unavailableColor;

        #endregion

        protected override void OnDisplay()
        {
            var facet = Item as IVisualizableAsBuildingCard;
            gameObject.SetActive(facet != null);
            if (facet == null)
                return;

            // Every display resets the colour to defaultColor, which drops any earlier unavailable
            // colour until the next visuals change.
            label.color = defaultColor;

            if (label != null)
                label.text = facet.Strength.ToString();
        }

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            label.color = cardVisuals.AvailableGraphics ? defaultColor : unavailableColor;
        }
    }
}
