/*
 * Reward pack kinds: Book, Deck, Card and Chest, with Book at zero.
 */
namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public enum PackType
    {
        Book,
        Deck,
        Card,
        Chest
    }
}
