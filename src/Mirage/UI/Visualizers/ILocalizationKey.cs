/*
 * Exposes one localization key string for text lookup.
 */
namespace Pelsara.Mirage.UI.Visualizers
{
    public interface ILocalizationKey
    {
        string LocalizationKey { get; }
    }
}
