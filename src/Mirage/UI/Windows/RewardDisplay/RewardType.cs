/*
 * Reward kinds spanning currencies, cards, rank and match outcomes; Gold is zero.
 */
namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public enum RewardType
    {
        Gold,
        Gem,
        Wildcard,
        Rank,
        Card,
        CardPack,
        Victory,
        Defeat,
        Quest,
        RankedWin,
        Chest
    }
}
