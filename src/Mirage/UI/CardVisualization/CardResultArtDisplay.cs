/*
 * Shows the art for a card result by handing the result's Card to the base class, which loads the
 * sprite.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using Mirage.Client.Results;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Mirage.Client.Results.ICardResult;

    public class CardResultArtDisplay : CardArtDisplay<Item>
    {
        #region Converter

        public override IVisualizableAsCard ConvertItem() => Item.Card;

        #endregion
    }
}
