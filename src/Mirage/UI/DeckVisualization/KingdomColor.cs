/*
 * Two kingdom colour slots: RACE_1 at zero and RACE_2.
 */
namespace Pelsara.Mirage.UI.DeckVisualization
{
	public enum KingdomColor
	{
		RACE_1,
		RACE_2,
	}
}
