/*
 * Shows how this card differs from another visualizable card.
 */
namespace Pelsara.Mirage.UI.Visualizers
{
    public interface IShowCardDifferences
    {
        void ShowDifferencesBetween(IVisualizableAsCard other);
    }
}
