/*
 * Unit types with explicit codes 0 to 13; None is zero, the default value.
 */
namespace Pelsara.Mirage.Configs.Units
{
	public enum UnitType
	{
		None = 0,
		Base = 1,
		Flake = 2,
		Viking = 3,
		Undead = 4,
		Satyr = 5,
		Construct = 6,
		Rodent = 7,
		Toad = 8,
		Raven = 9,
		Knight = 10,
		Pirate = 11,
		Hero = 12,
		Dragon = 13
	}
}
