/*
 * Card name contract that also carries a localization key.
 */
namespace Pelsara.Mirage.UI.Visualizers
{
    public interface ICardName : ILocalizationKey
    {
        string CardName { get; }
    }
}
