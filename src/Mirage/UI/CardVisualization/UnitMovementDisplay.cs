/*
 * Shows a unit card's movement value as text; for any card that is not a unit card, the object is
 * hidden.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public class UnitMovementDisplay : DataVisualizer<Item>
    {
        #region Inspector

        [SerializeField]
        private TMPro.TextMeshProUGUI movementText;

        #endregion

        protected override void OnDisplay()
        {
            var facet = Item as IVisualizableAsUnitCard;
            if (facet == null)
            {
                gameObject.SetActive(false);
                return;
            }

            // Reactivates the object, since an earlier non-unit item may have hidden it.
            gameObject.SetActive(true);
            if (movementText != null)
                movementText.text = facet.Movement.ToString();
        }
    }
}
