/*
 * Keeps its GameObject active only while the displayed item is a unit card; a null item or any
 * other card hides it.
 */
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class ActiveOnMovement : DataVisualizer<IVisualizableAsCard>
    {
        protected override void OnDisplay()
        {
            gameObject.SetActive(Item is IVisualizableAsUnitCard);
        }
    }
}
