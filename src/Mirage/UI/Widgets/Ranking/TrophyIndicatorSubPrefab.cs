using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
	/// <summary>
	/// Subprefab for the TrophyIndicator.
	/// </summary>
	public class TrophyIndicatorSubPrefab : SubPrefab<TrophyIndicator> {}
}
