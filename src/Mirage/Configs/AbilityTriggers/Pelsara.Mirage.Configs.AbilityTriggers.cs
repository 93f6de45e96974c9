/*
 * Moments that can trigger an ability: play, spawn, activation, combat and death.
 */
namespace Pelsara.Mirage.Configs.AbilityTriggers
{
	public enum AbilityTriggerType
	{
		None,
		OnPlay,
		OnSpawn,
		OnActivate,
		OnCombat,
		OnDeath
	}
}
