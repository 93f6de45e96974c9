/*
 * Checks the options window on a phone and on a desktop player: its account and version texts, its
 * links, and that changes made on one run are read back after StartAgain boots the same data path.
 * The desktop test boots with the Windows platform, which brings the landscape variant with
 * resolution and frame rate dropdowns and volume sliders.
 */
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// J23: the options windows, their links, and their changes kept across a restart.
/// </summary>
public class OptionsTests : JobTestBase
{
    [Fact]
    public void J23OptionsShowTheAccountOpenTheLinksAndKeepTheirChangesAcrossARestart()
    {
        SignIn();
        host.Execute("click MainMenuWindow/settingsButton");
        Assert.True(Shows("OptionsWindow/userIDText"));
        Assert.EndsWith(": LOCAL", Text("OptionsWindow/clientVersionText"));
        Assert.Equal("English", Text("OptionsWindow/LocalizationDropdown/currentLabel"));
        // The changes are made before the restart so the second session can show them only if they
        // were stored.
        host.Execute("click OptionsWindow/musicToggle");
        host.Execute("click OptionsWindow/sixtyFpsToggle");
        // Index 1 of the quality dropdown reads back as Medium after the restart.
        host.Execute("select OptionsWindow/QualityDropdown/dropdown 1");
        host.Execute("click OptionsWindow/eulaButton");
        Assert.True(Logged("[Kongregate] panel opened: terms"));
        host.Execute("click OptionsWindow/creditsButton");
        Assert.True(Shows("CreditsWindow"));

        StartAgain();
        host.Execute("click MainMenuWindow/settingsButton");
        Assert.True(Shows("OptionsWindow/userIDText"));
        string tree = host.Execute("tree OptionsWindow");
        Assert.Contains("musicToggle  [Toggle toggle off]", tree);
        // Sounds were not touched and stay on, which shows that only the changed toggles moved.
        Assert.Contains("soundsFXToggle  [Toggle toggle on]", tree);
        Assert.Contains("sixtyFpsToggle  [Toggle toggle on]", tree);
        Assert.Equal("Medium", Text("OptionsWindow/QualityDropdown/currentLabel"));
        // The 60 fps toggle reaches the engine's target frame rate after the restart, not only the
        // toggle's look.
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void J23OnADesktopTheLandscapeOptionsHaveVolumeSlidersAndResolutions()
    {
        Boot("alice", platform: RuntimePlatform.WindowsPlayer);
        Assert.True(Shows("MainMenuWindow"));
        host.Execute("click MainMenuWindow/settingsButton");
        // Waiting for the resolution dropdown confirms the desktop layout before its labels are
        // read.
        Assert.True(Shows("OptionsWindow/ResolutionDropdown/dropdown"));
        Assert.Equal("1920 x 1080", Text("OptionsWindow/ResolutionDropdown/currentLabel"));
        Assert.Equal("30 FPS", Text("OptionsWindow/FrameRateDropdown/currentLabel"));
        Assert.Contains("OptionsAdvancedWindow", host.Execute("windows"));
        host.Execute("click OptionsWindow/supportButton");
        Assert.Contains("https://support.example/hc/en-us", Application.OpenedUrls);
        Assert.Contains("musicVolumeSlider  [Slider", host.Execute("tree OptionsWindow"));
        host.Execute("click OptionsWindow/backButton/TextButton(Clone)/button");
        // The window closes after a transition, so its absence is polled for up to 5 seconds.
        Assert.True(host.RunUntil(() => Host.Find("OptionsWindow") == null, 5));
        Assert.Contains("MainMenuWindow", host.Execute("windows"));
    }
}
