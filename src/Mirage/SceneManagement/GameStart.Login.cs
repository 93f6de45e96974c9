/*
 * Sets up the login and main menu parts of the window tree. BuildLogin first registers the login
 * chain's services, then makes the persistent game flow and deeplink objects and the friends
 * service, and last configures and activates the splash window. RegisterLoginServices gives each
 * service a new instance, except the remote service, which is taken from the already registered
 * Pangaea client. BuildMainMenu adds the main menu with its currency displays, seasonal
 * decoration, and quest and rank visuals, then the shop, tutorial, reward display and campaign
 * windows; the reward display added here is the one BuildMatch looks up by name.
 */
using System;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Web;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Deeplink;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.MainMenu;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Remote;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The login's part of the splash scene: the services the login chain feeds, the game flow
        /// and deeplink objects, and the splash window with its login panel and version label,
        /// which opens at start and runs the chain.
        /// </summary>
        static partial void BuildLogin(GameObject windows)
        {
            // The services come first; the splash window is built and activated only after them.
            RegisterLoginServices();
            Persistent(new GameObject("GameFlowManager", typeof(GameFlowManager)));
            // The deeplink object is made persistent and registered under its own class.
            DeeplinkService deeplinks = Persistent(new GameObject("DeeplinkService")).AddComponent<DeeplinkService>();
            Service<DeeplinkService>.Register(deeplinks, true);
            Service<FriendsService>.Register(new FriendsService(), true);

            SplashWindow splash = AddWindow<SplashWindow>(windows, "SplashWindow", "Background");
            GameObject loadingText = new GameObject("LoadingText", typeof(RectTransform));
            loadingText.transform.SetParent(splash.transform, false);
            KongServiceLogin login = splash.GetComponentInChildren<KongServiceLogin>(true);
            // The login's placeholder child is removed at once, and its loadingText field is
            // pointed at the new LoadingText. That object is a child of the splash window, not of
            // the login panel, so it stays active when the login panel is deactivated next.
            Object.DestroyImmediate(login.transform.Find("loadingText").gameObject);
            JsonUtility.FromJsonOverwrite("{\"loadingText\": {\"instanceID\": " + loadingText.GetInstanceID() + "}}", login);
            login.gameObject.SetActive(false);
            // Both login panels start inactive.
            splash.GetComponentInChildren<EditorServiceLogin>(true).gameObject.SetActive(false);
            // Environment select is enabled only in debug builds.
            JsonUtility.FromJsonOverwrite("{\"enableEnvironmentSelect\": " + (Debug.isDebugBuild ? "true" : "false") + "}", splash);
            GameObject version = new GameObject("VersionInfo", typeof(RectTransform));
            version.transform.SetParent(splash.transform, false);
            JsonUtility.FromJsonOverwrite("{\"buildserverConfig\": \"BuildServerConfig\"}", version.AddComponent<VersionInfo>());
            // Activated only after every field above is written.
            splash.gameObject.SetActive(true);
        }

        /// <summary>
        /// The plain services of the login chain and of the menus, each a new instance; the
        /// localization service is the project's one class implementing ILocalizationService,
        /// registered under the interface and under its class.
        /// </summary>
        private static void RegisterLoginServices()
        {
            // The Pangaea client must already be registered, and its instance must implement
            // IRemoteService or the cast throws. The remote service is that same object, not a new
            // one.
            Service<IRemoteService>.Register((IRemoteService)Service<IPangaeaClient>.Instance, true);
            // Searches only the assembly that declares the interface and takes the first class
            // found; when there is none, First throws.
            Type localizationType = typeof(ILocalizationService).Assembly.GetTypes().First(t => t.IsClass && typeof(ILocalizationService).IsAssignableFrom(t));
            // The found class needs a public parameterless constructor.
            ILocalizationService localization = (ILocalizationService)Activator.CreateInstance(localizationType);
            Service<ILocalizationService>.Register(localization, true);
            // Builds Service<concrete class> by reflection and calls its static Register with the
            // same instance and flag, so a lookup by class returns the object registered under the
            // interface.
            typeof(Service<>).MakeGenericType(localizationType).GetMethod("Register").Invoke(null, new object[] { localization, true });
            Service<GameStateMachine>.Register(new GameStateMachine(), true);
            Service<GameDataService>.Register(new GameDataService(), true);
            Service<ICardConfigManager>.Register(new RemoteCardConfigManager(), true);
            Service<ICardCollectionManager>.Register(new RemoteCardCollectionManager(), true);
            Service<IDeckManager>.Register(new RemoteDeckManager(), true);
            Service<IShopService>.Register(new RemoteShopService(), true);
            Service<CampaignService>.Register(new CampaignService(), true);
            Service<IGameService>.Register(new RemoteGameService(), true);
            Service<PlatformService>.Register(new PlatformService(), true);
            Service<AdBlockDetector>.Register(new AdBlockDetector(), true);
            Service<IRewardedVideoManager>.Register(new RewardedVideoManager(), true);
        }

        /// <summary>
        /// The main menu with the windows the game flow opens from it: the shop, the tutorial
        /// overlay, the reward display and the campaign.
        /// </summary>
        static partial void BuildMainMenu(GameObject windows)
        {
            // The main menu gets a UserDataDisplay as an extra component.
            MainMenuWindow menu = AddWindow<MainMenuWindow>(windows, "MainMenuWindow", "Background", typeof(UserDataDisplay));
            // One CurrencyDisplay child per resource, named like Currency-soft, with autoUpdate
            // on.
            foreach (string resource in new[] { "soft", "hard", "wildcard" })
            {
                GameObject currency = new GameObject("Currency-" + resource, typeof(RectTransform));
                currency.transform.SetParent(menu.transform, false);
                JsonUtility.FromJsonOverwrite("{\"resourceType\": {\"resourceId\": \"" + resource + "\"}, \"autoUpdate\": true}", currency.AddComponent<CurrencyDisplay>());
            }

            new GameObject("EventDataDisplay", typeof(RectTransform), typeof(EventDataDisplay)).transform.SetParent(menu.transform, false);
            AddSeasonalVisuals(menu);
            // The quest visualizer is passed through Prefab and then gets the small quest
            // visualizer; its progress and target texts move under progressRoot, keeping their
            // local layout.
            Transform quest = Prefab(menu.transform.Find("questVisualizer"));
            quest.gameObject.AddComponent<UI.Visualizers.QuestVisualizerSmall>();
            quest.Find("progressText").SetParent(quest.Find("progressRoot"), false);
            quest.Find("targetText").SetParent(quest.Find("progressRoot"), false);
            menu.transform.Find("questButton").gameObject.AddComponent<UI.Widgets.Generic.ShowOnQuestNotification>();
            Transform rank = menu.transform.Find("rankedRewards");
            // The rank display's empty star gets an Image, and its star visualizer template gets a
            // RankedStarVisualizer.
            rank.Find("emptyStar").gameObject.AddComponent<Image>();
            Prefab(rank.Find("rankedStarVisualizer")).gameObject.AddComponent<UI.Visualizers.RankedStarVisualizer>();
            // The shop window closes on back and is filled by BuildShop as soon as it is added.
            BuildShop(AddWindow<ShopWindow>(windows, "ShopWindow", "Background", typeof(CloseWindowOnBack)));
            AddWindow<TutorialWindow>(windows, "TutorialWindow", "Tutorial");
            AddWindow<RewardDisplayWindow>(windows, "RewardDisplayWindow", "Popup");
            AddWindow<CampaignGroupWindow>(windows, "CampaignGroupWindow", "Background");
        }
    }
}
