namespace Pelsara.Mirage.Client.Cards
{
    /// <summary>
    /// Marks a card of the player's collection, as opposed to a card in a match.
    /// </summary>
    public interface ICollectionCard
    {
    }
}
