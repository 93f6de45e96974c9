/*
 * Holds a card count and a stone count for ExcessCardsVisualizer.
 */
namespace Pelsara.Mirage.UI.Windows.Collection
{

	public class ExcessCardsData
	{
		public int cardAmount;
		public int stoneAmount;
	}

}
