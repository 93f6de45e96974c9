/*
 * Tints a UI Image whenever card visuals change: the available colour when AvailableGraphics is
 * true, the unavailable colour otherwise.
 */
using Scripts.Implementation.Graphics.CardVisualization;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class AvailabilityImageColor : MonoBehaviour, IOnCardVisualsChange
    {
        [SerializeField]
        private Image image;
        [SerializeField]
        private Color availableColor;
        [SerializeField]
        private Color unAvailableColor;

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            // An unassigned reference falls back to the Image on this GameObject, looked up on the
            // first change.
            if (image == null)
            {
                image = GetComponent<Image>();
            }

            image.color = cardVisuals.AvailableGraphics ? availableColor : unAvailableColor;
        }
    }
}
