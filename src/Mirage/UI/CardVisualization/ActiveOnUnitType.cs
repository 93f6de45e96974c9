/*
 * Shows its GameObject only for cards of the configured CardType and, when checkForGenerated is
 * set, only if the card's IsGenerated flag equals activeForToken. A null item leaves the active
 * state untouched.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class ActiveOnUnitType : DataVisualizer<IVisualizableAsCard>
    {
        [SerializeField]
        CardType activeOnCardType;
        [SerializeField]
        bool checkForGenerated = true;
        [SerializeField]
        bool activeForToken = true;

        protected override void OnDisplay()
        {
            if (Item == null)
            {
                return;
            }

            if (checkForGenerated)
            {
                // With the defaults only generated cards of the type show; setting activeForToken
                // to false shows only non-generated ones.
                gameObject.SetActive(activeOnCardType == Item.CardType && Item.IsGenerated == activeForToken);
            }
            else
            {
                gameObject.SetActive(activeOnCardType == Item.CardType);
            }
        }
    }
}
