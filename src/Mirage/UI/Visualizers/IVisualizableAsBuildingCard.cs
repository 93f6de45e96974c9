/*
 * Building card view: the base card data plus a Strength value.
 */
namespace Pelsara.Mirage.UI.Visualizers
{
    public interface IVisualizableAsBuildingCard : IVisualizableAsCard, ICardName, ILocalizationKey, ICardKingdom
    {
        int Strength { get; }
    }
}
