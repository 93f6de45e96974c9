/*
 * Keys naming option values: audio mute and volume, card log, and quality.
 */
namespace Pelsara.Mirage.UI.Windows.Options
{
    public enum OptionsDataKey
    {
        MusicMuted,
        SoundFXMuted,
        CardLogEnabled,
        MusicVolume,
        SoundFXVolume,
        QualityLevel
    }
}
