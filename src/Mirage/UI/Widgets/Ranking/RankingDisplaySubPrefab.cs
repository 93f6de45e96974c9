using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
	/// <summary>
	/// Subprefab for the RankingDisplay.
	/// </summary>
	public class RankingDisplaySubPrefab : SubPrefab<RankingDisplay> {}
}
