namespace Pelsara.Mirage.UI.CardVisualization
{
    using DeckVisualization;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IIsNew;

    /// <summary>
    /// This class just data binds to objects that are new so we can display or hide them
    /// </summary>
    public class NewIndicator : DataVisualizer<Item>
    {
        /// <summary>
        /// Hidden on creation so the marker never shows before data arrives.
        /// </summary>
        protected override void OnCreate()
        {
            gameObject.SetActive(false);
        }

        protected override void OnDisplay()
        {
            gameObject.SetActive(Item.IsNew);
        }

        protected override void OnReset()
        {
            // Hidden again on reset so a reused element does not keep a stale marker.
            gameObject.SetActive(false);
        }
    }
}
