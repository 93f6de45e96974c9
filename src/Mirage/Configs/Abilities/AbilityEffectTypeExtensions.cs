/*
 * Binds the generic EnumExtensions base to AbilityEffectType without adding members.
 */
using System;
namespace Pelsara.Mirage.Configs.Abilities
{
	public class AbilityEffectTypeExtensions : EnumExtensions<AbilityEffectType>
	{
	}
}
