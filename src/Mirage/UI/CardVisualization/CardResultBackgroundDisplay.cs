/*
 * Tints the background for a card result. ConvertItem hands the result's Card to the base class,
 * which reads its kingdom and card type for the colours.
 */
namespace Pelsara.Mirage.UI.CardVisualization
{
    using Mirage.Client.Results;
    using Configs.Decks;
    using DeckVisualization;
    using UnityEngine;
    using UnityEngine.UI;
    using Visualizers;

    using Item = Mirage.Client.Results.ICardResult;
    using Object = UnityEngine.Object;

    public class CardResultBackgroundDisplay : BackgroundDisplay<Item>
    {
        #region Converter

        public override IVisualizableAsCard ConvertItem() => Item.Card;

        #endregion
    }
}
