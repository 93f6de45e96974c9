/*
 * Lists a unit card's unit types as localized names joined by the inspector separator, and hides
 * the object for non-unit cards.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using System.Linq;
    using Framework.Core.ServiceLocator;
    using Framework.Localization;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;

    public class UnitTypeDisplay : DataVisualizer<Item>
    {
        #region Inspector

        [SerializeField]
        private TMPro.TextMeshProUGUI movementText;

        [SerializeField]
        private string seperator;

        #endregion

        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        protected override void OnDisplay()
        {
            var facet = Item as IVisualizableAsUnitCard;
            if (facet == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            // Each unit type's ToString is used as the localization key. For example, two types A
            // and B with separator ", " give "nameA, nameB".
            movementText.text = string.Join(seperator, facet.UnitTypes.Select(unitType => localization.Reference.GetString(unitType.ToString())).ToArray());
        }
    }
}
