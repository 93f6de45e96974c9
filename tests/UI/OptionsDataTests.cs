using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.UI.Windows.Options;
using Scripts.Utilities;
using UnityEngine;
using Xunit;

/// <summary>
/// Options are kept in the options data storage (PlayerPrefs): unset ones read as their defaults
/// (sound on, full volume, 30 frames a second); muting keeps the volume.
/// </summary>
public class OptionsDataTests : JobTestBase
{
    [Fact]
    public void UnsetOptionsReadAsDefaultsAndMutingKeepsTheStoredVolume()
    {
        Boot();
        host.RunFrames(2);
        IMusicService music = Service<IMusicService>.Instance;
        Assert.False(music.IsMusicMuted);
        Assert.Equal(1f, music.MusicVolume);
        Assert.Equal(FrameRateUtil.FrameRatePreference.CappedAt30, FrameRateUtil.FrameRate);

        music.MusicVolume = 0.4f;
        music.IsMusicMuted = true;
        Assert.Equal(0.4f, music.MusicVolume);
        Assert.True(DataStorage<OptionsDataKey>.GetData<bool>(OptionsDataKey.MusicMuted));
        Assert.Contains("0.4", PlayerPrefs.GetString("MIRAGE_OPTIONS_DATA"));
        FrameRateUtil.FrameRate = FrameRateUtil.FrameRatePreference.CappedAt60;
        Assert.Equal(60, Application.targetFrameRate);
    }
}
