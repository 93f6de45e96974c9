/*
 * Camera backgrounds: menus, rewards, stage selection, stages for each mode, match types and a few
 * themed sets.
 */
namespace Pelsara.Mirage.Camera
{
	public enum Background
	{
		Standard,
		MainMenu,
		Rewards,
		StageSelectRush,
		StageSelectPreserve,
		StageSelectBesiege,
		StageSelectFlood,
		StageSelectNeutral,
		StageRush,
		StagePreserve,
		StageBesiege,
		StageFlood,
		Casual,
		Ranked,
		StageNeutral,
		Christmas,
		StageDragon,
		StagePirate
	}
}
