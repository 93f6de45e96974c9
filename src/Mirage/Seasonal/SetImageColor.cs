/*
 * Seasonal behaviour that sets an Image to an inspector-chosen color whenever its window-show hook
 * runs.
 */
using UnityEngine;

using UnityEngine.UI;

namespace Pelsara.Mirage.Seasonal
{
    public class SetImageColor : SeasonalBehaviour
    {
        [SerializeField]
        private Image image;

        [SerializeField]
        private Color color;

        protected override void OnAssignedWindowShow()
        {
            image.color = color;
        }
    }
}
