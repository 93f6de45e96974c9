/*
 * Shows the quit confirmation popup with its first button's callback set to Application.Quit, and
 * checks that a quit is requested only once the popup's button is clicked.
 */
using Pelsara.Mirage.UI.Widgets.Popups;
using Player;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class QuitTests
{
    [Fact]
    public void J30TheQuitConfirmationAsksAndItsButtonQuits()
    {
        var host = new Host(new PlayerOptions());
        host.Boot();
        host.RunFrames(2);
        // as the main menu's exit button and back key do (MainMenuWindow.OnBackButtonPressed)
        InfoPopupConfigItem.QuitGame.Data.OverrideButton1Callback(Application.Quit).Show();
        host.RunFrames(15);
        // After 15 frames the popup stands over the splash window and holds the focus, and no quit
        // has been requested yet.
        Assert.Equal("InfoPopupWindow  [InfoPopupWindow]\nSplashWindow  [SplashWindow]\nfocused: InfoPopupWindow\n", host.Execute("windows").Replace("\r", ""));
        Assert.False(Application.QuitRequested);
        host.Execute("click InfoPopupWindow/infoPopup/InfoPopup(Clone)/button1Alternate/TextButton(Clone)/button");
        Assert.True(Application.QuitRequested);
        host.Shutdown();
    }
}
