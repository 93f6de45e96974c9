/*
 * Gives StatusEffect the shared helpers of EnumExtensions, adding nothing more.
 */
using System;
namespace Pelsara.Mirage.Configs
{
    public class StatsEffectExtensions : EnumExtensions<StatusEffect> { }
}
