/*
 * Exposes the Kingdom that a visualizable card belongs to.
 */
using Pelsara.Mirage.Configs.Decks;

namespace Pelsara.Mirage.UI.Visualizers
{
    public interface ICardKingdom
    {
        Kingdom Kingdom { get; }
    }
}
