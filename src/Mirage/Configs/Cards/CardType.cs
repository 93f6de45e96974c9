/*
 * Card kinds, with None at -1 and the real kinds starting from zero.
 */
namespace Pelsara.Mirage.Configs.Cards
{
    public enum CardType
    {
        None = -1,
        Unit = 0,
        Hero = 1,
        Spell = 2,
        Building = 3,
        Wildcard = 4,
    }
}
