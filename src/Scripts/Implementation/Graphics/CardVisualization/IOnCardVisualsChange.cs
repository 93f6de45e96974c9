/*
 * Hook that receives the CardVisuals object when card visuals change.
 */
using Pelsara.Mirage.UI.Visualizers;
namespace Scripts.Implementation.Graphics.CardVisualization
{
    public interface IOnCardVisualsChange
    {
        void OnCardVisualsChange(CardVisuals cardVisuals);
    }
}
