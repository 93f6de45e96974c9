/*
 * Gives AbilityTriggerType the shared helpers of EnumExtensions, adding nothing more.
 */
using System;
namespace Pelsara.Mirage.Configs.AbilityTriggers
{
	public class AbilityTriggerTypeExtensions : EnumExtensions<AbilityTriggerType> { }
}
