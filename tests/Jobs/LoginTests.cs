/*
 * Drives the client through its login chain: a signed-in boot and a guest boot reaching the main
 * menu, server failures shown as popups, startup messages and maintenance notices, account choice
 * for linked users, token refresh after a server restart, and the debug environment picker. Each
 * test reuses the base's server, host and data directory. A new path from NewDataPath makes the
 * next Boot a first start on a new device. Keeping the path lets later boots see what earlier ones
 * stored, such as a startup message already shown.
 */
using System;
using Obbetro;
using Player;
using Stubs.Server;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// J1-J6: the login chain and its failures.
/// </summary>
public class LoginTests : JobTestBase
{
    [Fact]
    public void J1SignedInUserAndGuestReachTheMainMenu()
    {
        Boot("alice");
        Assert.True(Shows("MainMenuWindow"));
        // The log is read once, not polled, so the line must already be there by the time the menu
        // is found.
        Assert.Contains(log, l => l.Contains("Logging in to Obbetro..."));
        Assert.Contains("MainMenuWindow  [MainMenuWindow]", host.Execute("windows"));
        Assert.Equal("alice", Text("MainMenuWindow/userName"));
        Assert.Equal("Starter deck", Text("MainMenuWindow/deckName"));
        Assert.Equal("500", Text("MainMenuWindow/Currency-soft/amountText"));
        Assert.Contains("TextMeshProUGUI \"Regular\"", host.Execute("tree MainMenuWindow/questLayoutGroup"));

        // A new data directory drops what the first boot stored, so the parameterless Boot starts
        // with no user and the splash offers the guest button.
        data = NewDataPath();
        Boot();
        Assert.True(Shows("SplashWindow/kongServiceLogin/guestbutton"));
        host.Execute("click SplashWindow/kongServiceLogin/guestbutton");
        // A new guest gets a popup before the menu, and its alternate button dismisses it.
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.True(Shows("MainMenuWindow"));
        // The guest's name is generated, so only its prefix is fixed; Peer.Name builds the same
        // form from the last four characters of a uid.
        Assert.StartsWith("player-", Text("MainMenuWindow/userName"));
    }

    [Fact]
    public void J2FailedLoginsShowTheirPopupsAndRetryRestartsTheChain()
    {
        // The server is stopped before the boot, so the first connection fails and the popup
        // carries the code checked next.
        server.Stop();
        Boot("alice");
        Assert.True(Shows(Popup + "messageText"));
        Assert.Contains("701-0", Text(Popup + "messageText"));
        // The server comes back on the same port, so the address fixed at Boot reaches it again
        // without a new Boot.
        server = new GameServer();
        server.Start(port);
        // back on a popup with only its button 1 acts as that button
        host.Execute("key Escape");
        Assert.True(Shows("MainMenuWindow"));

        server.Maintenance = true;
        Boot("alice");
        Assert.True(Shows(Popup + "messageText"));
        Assert.Contains("popup_maintenance_message", Text(Popup + "messageText"));
        Assert.Contains("503-0", Text(Popup + "messageText"));

        // Maintenance is cleared first; otherwise its popup would come again instead of the
        // obsolete-build one.
        server.Maintenance = false;
        server.ObsoleteBuild = true;
        Boot("alice");
        Assert.True(Shows(Popup + "messageText"));
        Assert.Contains("popup_obsolete_version_error_message", Text(Popup + "messageText"));
        host.Execute("click " + PopupButton);
        // The popup's button opens the store page for the app's own identifier, checked through
        // the list of URLs the player reports as opened.
        Assert.Contains("market://details?id=" + Application.identifier, Application.OpenedUrls);
    }

    [Fact]
    public void J3StartupMessagesShowOnceWithTheirImageAndTheMaintenanceNotice()
    {
        // The first boot only signs in, so the next one is a later start that can show startup
        // messages.
        Boot("alice");
        Assert.True(Shows("MainMenuWindow"));

        // Planned maintenance half an hour ahead makes the server announce it, and the notice
        // comes after the startup message is dismissed.
        server.PlannedMaintenance = DateTime.UtcNow.AddMinutes(30);
        Boot("alice");
        Assert.True(Shows("UpdateMessageWindow/continueButton"));
        Assert.Contains("Image sprite=", host.Execute("tree UpdateMessageWindow/image"));
        host.Execute("click UpdateMessageWindow/continueButton");
        Assert.True(Shows(Popup + "messageText"));
        Assert.StartsWith("The servers are down for maintenance", Text(Popup + "messageText"));
        host.Execute("click " + PopupButton);
        Assert.True(Shows("MainMenuWindow"));

        // The third boot shows the maintenance notice again but no startup message, because that
        // message shows once on this data path.
        Boot("alice");
        Assert.True(Shows(Popup + "messageText"));
        Assert.Null(Host.Find("UpdateMessageWindow"));
    }

    [Fact]
    public void J4TheGuestWarningShowsOnceAndALinkedUserChoosesAnAccount()
    {
        Boot();
        Assert.True(Shows("SplashWindow/kongServiceLogin/guestbutton"));
        host.Execute("click SplashWindow/kongServiceLogin/guestbutton");
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.True(Shows("MainMenuWindow"));
        // On the guest's second boot the startup message and splash return, but the first start's
        // popup does not, so the guest button leads straight to the menu.
        Boot();
        Assert.True(Shows("UpdateMessageWindow/continueButton"));
        host.Execute("click UpdateMessageWindow/continueButton");
        Assert.True(Shows("SplashWindow/kongServiceLogin/guestbutton"));
        host.Execute("click SplashWindow/kongServiceLogin/guestbutton");
        Assert.True(Shows("MainMenuWindow"));

        // A linked user on a fresh data path gets the account selection window, and the chosen
        // account's level and gold then show on the menu.
        server.LinkedUsers.Add("alice");
        data = NewDataPath();
        Boot("alice");
        Assert.True(Shows("AccountSelectionWindow"));
        Assert.Equal(3, Host.Find("AccountSelectionWindow/accountLayoutGroup").transform.childCount);
        Assert.Equal("7", Text("AccountSelectionWindow/accountLayoutGroup/accountVisualizer(Clone)/levelLabel"));
        host.Execute("click AccountSelectionWindow/accountLayoutGroup/accountVisualizer(Clone)/selectButton");
        Assert.True(Shows("MainMenuWindow"));
        Assert.Equal("7", Text("MainMenuWindow/levelLabel"));
        Assert.Equal("1,250", Text("MainMenuWindow/Currency-soft/amountText"));
    }

    [Fact]
    public void J5AHandshakeErrorRefreshesTheTokenAndASignOutReconnectsWithTheWarning()
    {
        server.LinkedUsers.Add("alice");
        Boot("alice");
        Assert.True(Shows("AccountSelectionWindow"));
        host.Execute("click AccountSelectionWindow/accountLayoutGroup/accountVisualizer(Clone)/selectButton");
        Assert.True(Shows("MainMenuWindow"));
        // The log is cleared before the restart so the waits below match only lines written after
        // it.
        log.Clear();
        RestartServer();
        Assert.True(Logged("HANDSHAKE ERROR! Refreshing token"));
        // Cleared again so the matched login line is the one after the token refresh, not the
        // boot's.
        log.Clear();
        Assert.True(Logged("Logging in to Obbetro..."));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<ObbetroClient>().IsConnected, 20));

        // Signing out while connected turns the session into a guest one and shows the warning
        // popup.
        KongregateAPI.SignIn(null);
        Assert.True(host.RunUntil(() => Host.Find(Popup + "messageText") != null && Text(Popup + "messageText") == "You are signed out and play as a guest.", 20));
        host.Execute("click " + PopupButton);
        Assert.True(Shows("MainMenuWindow"));
        Assert.StartsWith("player-", Text("MainMenuWindow/userName"));
    }

    [Fact]
    public void J5ASignInChangeToALinkedUserChoosesAnAccountInTheGameScene()
    {
        server.LinkedUsers.Add("bob");
        SignIn();
        // A sign-in change during play brings the account selection window into the running scene
        // without a new Boot.
        KongregateAPI.SignIn("bob");
        Assert.True(Shows("AccountSelectionWindow"));
        host.Execute("click AccountSelectionWindow/accountLayoutGroup/accountVisualizer(Clone)/selectButton");
        // The label is polled because the menu can come back before it shows the chosen account's
        // level.
        Assert.True(host.RunUntil(() => Host.Find("MainMenuWindow/levelLabel") != null && Text("MainMenuWindow/levelLabel") == "7", 20));
    }

    [Fact]
    public void J6TheDebugBuildSelectsTheEnvironmentResetsTheUserAndShowsTheVersion()
    {
        // With the server down, the debug build stops at the error popup, which leaves the
        // splash's version label and environment picker readable.
        server.Stop();
        Boot("alice", debug: true);
        Assert.True(Shows(Popup + "messageText"));
        Assert.Equal("v1.0.0.1: LOCAL", Text("SplashWindow/VersionInfo/version"));
        Assert.Contains("local: Server stand-in on this machine", host.Execute("tree SplashWindow/environmentSelect/environmentSelect"));

        server = new GameServer();
        server.Start(port);
        // Reset removes the stored credentials for the environment, and the select button then
        // starts login against the restarted server.
        host.Execute("click SplashWindow/environmentSelect/resetUserButton");
        Assert.Contains(log, l => l.Contains("REMOVED USER CREDENTIALS FOR ENVIRONMENT"));
        host.Execute("click SplashWindow/environmentSelect/environmentSelectButton");
        Assert.True(Shows("MainMenuWindow"));
    }
}
