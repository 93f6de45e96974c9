/*
 * Status effect kinds: none, frozen or poisoned.
 */
namespace Pelsara.Mirage.Configs
{
	public enum StatusEffect
	{
		None,
		Frozen,
		Poisoned
	}
}
