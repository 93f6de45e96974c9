/*
 * Exercises the window manager: which window holds focus, how a normal window replaces the one in
 * its layer, history through CloseLast and groups, fading hides, orientation culling, and, through
 * a booted Host, status and info popups driven by text commands. Add builds a hidden window under
 * the shared root and fills its serialized id, layer, orientation and group from JSON. Start then
 * adds the manager to the root, activates the root and runs one frame, so the manager starts up
 * over windows that are already in place.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows;
using Player;
using Promises;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class WindowManagerTests
{
    /// <summary>
    /// The root starts inactive, so a manager added to it does not wake until Start activates it.
    /// </summary>
    private GameObject root;

    public WindowManagerTests()
    {
        PlayerLoop.Reset();
        root = new GameObject("Windows", typeof(RectTransform));
        root.SetActive(false);
    }

    private static Window Add(GameObject manager, string id, string layer, string orientation = "Generic", WindowGroup group = null)
    {
        var go = new GameObject(id, typeof(RectTransform));
        go.transform.SetParent(manager.transform, false);
        go.SetActive(false);
        Window window = go.AddComponent<Window>();
        // The JSON overwrites the window's serialized fields; the enums are named by asset path,
        // and the group by instance ID, or 0 when there is none.
        JsonUtility.FromJsonOverwrite("{\"id\": \"Enums/WindowIDs/" + id + "\", \"layer\": \"Enums/WindowLayers/" + layer
            + "\", \"orientationID\": \"Enums/OrientationIDs/" + orientation + "\", \"group\": {\"instanceID\": " + (group == null ? 0 : group.GetInstanceID()) + "}}", window);
        return window;
    }

    private T Start<T>() where T : WindowManager
    {
        // Unity defers Awake for a component on an inactive object; activating the root and
        // running one frame starts the manager with every window already added.
        T manager = root.AddComponent<T>();
        root.SetActive(true);
        PlayerLoop.RunFrame();
        return manager;
    }

    [Fact]
    public void FocusGoesToTheTopWindowAndANormalWindowReplacesTheOneInItsLayer()
    {
        Window menu = Add(root, "MainMenuWindow", "Background"), shop = Add(root, "ShopWindow", "Background");
        Window popup = Add(root, "RankRewardsPopupWindow", "Popup"), overlay = Add(root, "DonkeyKongOverlay", "DefaultOverlay");
        IWindowService service = Start<WindowManager>();
        var changes = new List<string>();
        service.OnFocusWindowChangedEvent += (from, to) => changes.Add((from as Window)?.name + ">" + (to as Window)?.name);

        // Opens by id instead of by reference.
        service.Open(WindowID.MainMenuWindow);
        service.Open(popup);
        service.Open(overlay);
        // Shop replaces menu, the other Background window, which ends hidden and inactive.
        service.Open(shop);
        // The popup keeps focus even though shop was opened after it.
        Assert.Same(popup, service.FocussedWindow);
        Assert.Equal(WindowState.Hidden, menu.State);
        Assert.False(menu.gameObject.activeSelf);
        // The replaced menu is no longer among the open windows.
        Assert.Equal(new[] { popup, overlay, shop }, ((WindowManager)service).OpenWindows);

        service.Close(popup);
        Assert.Same(overlay, service.FocussedWindow);
        // Only three focus changes happen: the first has no previous window, and opening the
        // overlay and shop did not move focus.
        Assert.Equal(new[] { ">MainMenuWindow", "MainMenuWindow>RankRewardsPopupWindow", "RankRewardsPopupWindow>DonkeyKongOverlay" }, changes);
        Assert.Same(shop, service.GetWindow<Window>(WindowID.ShopWindow));
        Assert.Equal(new List<Window> { overlay }, service.GetWindowsOfType<Window>(WindowLayer.DefaultOverlay));
    }

    [Fact]
    public void AWindowActiveInTheSceneOpensAtStartAndCloseLastGoesBackInHistory()
    {
        Window menu = Add(root, "MainMenuWindow", "Background"), shop = Add(root, "ShopWindow", "Background");
        Window first = Add(root, "RankRewardsPopupWindow", "Popup"), second = Add(root, "DeckSelectionPopupWindow", "Popup");
        // Menu is active before the manager starts, so the manager opens it at start.
        menu.gameObject.SetActive(true);
        IWindowService service = Start<WindowManager>();

        Assert.Same(menu, service.FocussedWindow);
        service.Open(shop);
        // CloseLast returns the window it closed and brings back menu, the window that shop had
        // replaced.
        Assert.Same(shop, service.CloseLast());
        Assert.Same(menu, service.FocussedWindow);
        Assert.Equal(WindowState.Shown, menu.State);

        service.Open(first);
        service.Open(second);
        Assert.Same(second, service.CloseLast());
        // Closing the top popup leaves the earlier popup open and focused.
        Assert.Equal(new[] { menu, first }, ((WindowManager)service).OpenWindows);
        Assert.Same(first, service.FocussedWindow);
    }

    [Fact]
    public void ClosingAGroupBringsBackTheWindowBeforeIt()
    {
        WindowGroup decks = ScriptableObject.CreateInstance<WindowGroup>();
        Window menu = Add(root, "MainMenuWindow", "Background");
        Window list = Add(root, "DeckManagementWindow", "Background", group: decks), edit = Add(root, "DeckEditWindow", "Background", group: decks);
        IWindowService service = Start<WindowManager>();

        service.Open(menu);
        service.Open(list);
        service.Open(edit);
        // Closing the group shuts both deck windows and returns to menu, the window opened before
        // the group; closing menu afterwards leaves nothing focused.
        service.CloseGroup(decks);
        Assert.Equal(new[] { menu }, ((WindowManager)service).OpenWindows);
        Assert.Equal(WindowState.Hidden, edit.State);
        Assert.Same(menu, service.CloseLast());
        Assert.Null(service.FocussedWindow);
    }

    [Fact]
    public void ASecondHideDuringTheFadeDispatchesTheHideOnce()
    {
        Window popup = Add(root, "RankRewardsPopupWindow", "Popup");
        // The CanvasGroup and the animation controller give the popup a fade, so Hide does not
        // finish at once.
        popup.gameObject.AddComponent<CanvasGroup>();
        popup.gameObject.AddComponent<WidgetAnimationController>();
        IWindowService service = Start<WindowManager>();
        service.Open(popup);
        int hides = 0;
        popup.OnHideEvent += w => hides++;
        // The second Hide lands while the first fade is still running, and the loop runs frames
        // for up to 2 s of real time until the hide completes.
        popup.Hide();
        popup.Hide();
        // the fade runs on the clock
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (popup.State != WindowState.Hidden && clock.Elapsed.TotalSeconds < 2) PlayerLoop.RunFrame();
        Assert.Equal(WindowState.Hidden, popup.State);
        Assert.Equal(1, hides);
    }

    [Fact]
    public void WindowsOfTheOtherOrientationAreCulled()
    {
        // Both windows share the OptionsWindow id, one per orientation.
        Window portrait = Add(root, "OptionsWindow", "Background", "Portrait"), landscape = Add(root, "OptionsWindow", "Background", "Landscape");
        Window any = Add(root, "MainMenuWindow", "Background");
        Application.platform = RuntimePlatform.Android;
        IWindowService service = Start<MirageWindowsManager>();

        Assert.Same(OrientationID.Portrait, service.GetOrientationID());
        // Unity's == reports a destroyed object as null, so the landscape window has been
        // destroyed.
        Assert.True(landscape == null);
        Assert.Same(portrait, service.GetWindow(WindowID.OptionsWindow));
        // Two windows remain: the portrait options window and the main menu.
        Assert.Equal(2, service.GetWindowsOfType<Window>().Count);
        // The manager also registers itself as the IWindowService.
        Assert.Same(service, Service<IWindowService>.Instance);
    }

    [Fact]
    public void FromThePlayerAStatusWindowFollowsItsPromiseAndTheBackKeyReachesTheTopWindow()
    {
        // Boots the host, loads scene 1 and runs two frames before the service is read.
        var host = new Host(new PlayerOptions());
        host.Boot();
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        host.RunFrames(2);
        IWindowService service = Service<IWindowService>.Instance;
        service.Open(WindowID.CreditsWindow);
        var promise = new Promise();
        StatusWindow.Show(promise);
        // The windows command lists open windows top first with their type in brackets and then
        // the focused one; carriage returns are stripped so the comparison holds with either line
        // ending.
        Assert.Equal("StatusWindow  [StatusWindow]\nCreditsWindow  [Window]\nfocused: StatusWindow\n", host.Execute("windows").Replace("\r", ""));

        // Escape does not get past the status window, which keeps focus while its promise is
        // pending.
        host.Execute("key Escape");
        Assert.Same(service.GetWindow<StatusWindow>(), service.FocussedWindow);
        // Resolving the promise closes the status window.
        promise.Resolve();
        Assert.Equal("CreditsWindow  [Window]\nfocused: CreditsWindow\n", host.Execute("windows").Replace("\r", ""));

        // With the status window gone, Escape closes the credits window and leaves no focus.
        host.Execute("key Escape");
        Assert.Equal("focused: none\n", host.Execute("windows").Replace("\r", ""));
        host.Shutdown();
    }

    [Fact]
    public void InfoPopupsShowOneAtATimeAndTheirButtonClosesThem()
    {
        var host = new Host(new PlayerOptions());
        host.Boot();
        host.RunFrames(2);
        // Both popups are requested at once, but only the first is shown after fifteen frames.
        InfoPopupConfigItem.AdFailure.Data.Show();
        InfoPopupConfigItem.ConnectionError.Data.Show();
        host.RunFrames(15);
        string popup = host.Execute("tree InfoPopupWindow");
        Assert.Contains("TextMeshProUGUI \"popup_ad_failure_message\"", popup);
        Assert.Contains("popup_ad_failure_title", popup);
        Assert.Contains("popup_ad_failure_button1", popup);
        Assert.Equal("InfoPopupWindow  [InfoPopupWindow]\nSplashWindow  [SplashWindow]\nfocused: InfoPopupWindow\n", host.Execute("windows").Replace("\r", ""));

        // Clicking the popup's button by its hierarchy path closes the popup.
        host.Execute("click InfoPopupWindow/infoPopup/InfoPopup(Clone)/button1Alternate/TextButton(Clone)/button");
        host.RunFrames(15);
        Assert.Equal("SplashWindow  [SplashWindow]\nfocused: SplashWindow\n", host.Execute("windows").Replace("\r", ""));
        // Half a second later the waiting connection error popup is shown.
        host.RunFor(0.5);
        Assert.Contains("popup_connection_error_message", host.Execute("tree InfoPopupWindow"));
        host.Shutdown();
    }
}
