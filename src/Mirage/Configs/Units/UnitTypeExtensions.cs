/*
 * Gives UnitType the shared helpers of EnumExtensions, adding nothing more.
 */
using System;
namespace Pelsara.Mirage.Configs.Units
{
    public class UnitTypeExtensions : EnumExtensions<UnitType> { }
}
