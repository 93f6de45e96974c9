/*
 * Tints a TextMeshPro label whenever card visuals change: the available colour when
 * AvailableGraphics is true, the unavailable colour otherwise.
 */
using Scripts.Implementation.Graphics.CardVisualization;
using UnityEngine;
using TMPro;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class AvailabilityTextColor : MonoBehaviour, IOnCardVisualsChange
    {
        [SerializeField]
        private TextMeshProUGUI text;
        [SerializeField]
        private Color availableColor;
        [SerializeField]
        private Color unAvailableColor;

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            // An unassigned reference falls back to the label on this GameObject, looked up on the
            // first change.
            if (text == null)
            {
                text = GetComponent<TextMeshProUGUI>();
            }

            text.color = cardVisuals.AvailableGraphics ? availableColor : unAvailableColor;
        }
    }
}
