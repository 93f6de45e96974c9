/*
 * Card rarity tiers rising from Common at zero; None is -1.
 */
namespace Pelsara.Mirage.Configs.Cards
{
    public enum Rarity
    {
        None = -1,
        Common = 0,
        Rare = 1,
        Epic = 2,
        Legendary = 3
    }
}
