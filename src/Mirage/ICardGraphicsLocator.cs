using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage
{
    /// <summary>
    /// Finds the card visuals that stay with a card while it is in a hand.
    /// </summary>
    public interface ICardGraphicsLocator
    {
        CardVisuals GetPersistentCardVisuals(Card card, CardVisuals.Size size = CardVisuals.Size.Small);
    }
}
