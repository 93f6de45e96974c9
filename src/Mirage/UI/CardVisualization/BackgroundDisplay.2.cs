/*
 * Concrete background display for items that are already IVisualizableAsCard.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using System;
    using Configs.Decks;
    using DeckVisualization;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Visualizers.IVisualizableAsCard;
    using Object = UnityEngine.Object;

    public class BackgroundDisplay : BackgroundDisplay<Item>
    {
        #region Converter

        /// <summary>
        /// Identity conversion: the base class reads the kingdom and card type from whatever this
        /// returns.
        /// </summary>
        public override Item ConvertItem() => Item;

        #endregion
    }
}
