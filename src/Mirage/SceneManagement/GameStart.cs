using System;
using System.Collections.Generic;
using Obbetro;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.SubPrefab;
using Pelsara.Framework.TweakPanel;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.GameActivities;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.InfoPopup;
using Pelsara.Obbetro;
using Pelsara.Pangaea.Client;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Pelsara.Mirage.SceneManagement
{
    /// <summary>
    /// The code form of the game's scenes: registers the builders of the splash scene (build
    /// index 0) and the game scene (build index 1), which create the objects those scenes hold.
    /// </summary>
    public static partial class GameStart
    {
        private static GameObject prefabs;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void RegisterScenes()
        {
            SceneManager.RegisterBuilder(0, BuildSplashScene, "Splash");
            SceneManager.RegisterBuilder(1, BuildGameScene, "Game");
        }

        private static void BuildSplashScene()
        {
            new GameObject("EventSystem", typeof(EventSystem));
            RegisterNetworkServices();
            RegisterPlatformServices();
            Persistent(new GameObject("AudioManager", typeof(AudioManager)));
            if (Debug.isDebugBuild)
            {
                Persistent(new GameObject("CommandTester", typeof(CommandTester)));
                Persistent(new GameObject("TweakPanel", typeof(TweakPanelService)));
            }

            GameObject windows = CreateWindowManager();
            AddWindow<InfoPopupWindow>(windows, "InfoPopupWindow", "InfoPopup", typeof(WidgetAnimationController));
            AddWindow<StatusWindow>(windows, "StatusWindow", "InfoPopup");
            AddWindow<UpdateMessageWindow>(windows, "UpdateMessageWindow", "Popup");
            AddAccountSelectionWindow(windows);
            BuildLogin(windows);
            RegisterOptionsServices();
            OpenWindowManager(windows);
        }

        /// <summary>
        /// The choice among linked accounts, which a sign-in in either scene may open (above the
        /// status window of a reconnect).
        /// </summary>
        private static void AddAccountSelectionWindow(GameObject windows)
        {
            AccountVisualizer account = Prefab(AddWindow<AccountSelectionWindow>(windows, "AccountSelectionWindow", "InfoPopup").GetComponentInChildren<AccountVisualizer>(true));
            Texts(account, "uidLabel", "levelLabel", "rankLabel", "cardsLabel", "goldLabel", "gemsLabel", "fusionStonesLabel");
        }

        /// <summary>
        /// The login chain's objects and windows (GameStart.Login.cs).
        /// </summary>
        static partial void BuildLogin(GameObject windows);

        /// <summary>
        /// The main menu and the windows the game flow opens (GameStart.Login.cs).
        /// </summary>
        static partial void BuildMainMenu(GameObject windows);

        /// <summary>
        /// The platform's implementations, as the build settings of each platform chose them.
        /// </summary>
        private static void RegisterPlatformServices()
        {
            bool android = Application.platform == RuntimePlatform.Android;
            Service<IGameActivitiesProvider>.Register(android ? new AndroidGameActivitiesProvider() : new EditorGameActivitiesProvider(), true);
            IStoreService store = null;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    CreateAppStoreService(ref store);
                    break;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                    store = new SteamStoreService();
                    break;
                case RuntimePlatform.WebGLPlayer:
                    store = new WebGLStoreService(Persistent(new GameObject("WebGLStoreServiceHook")).AddComponent<WebGLStoreServiceHook>());
                    break;
            }

            Service<IStoreService>.Register(store ?? new FakeStoreService(), true);
        }

        /// <summary>
        /// The app stores' service (GameStart.Store.cs); without it in the build, the editor's fake
        /// store stands in.
        /// </summary>
        static partial void CreateAppStoreService(ref IStoreService store);

        /// <summary>
        /// The network clients, then the services fed by the startup data, which listen on the
        /// socket as they register.
        /// </summary>
        private static void RegisterNetworkServices()
        {
            Service<IPangaeaClient>.Register(new PangaeaClient(), true);
            Service<IObbetroClient>.Register(Persistent(new GameObject("ObbetroClient", typeof(ObbetroClient))).GetComponent<ObbetroClient>(), true);
            Service<MultiplayerService>.Register(new MultiplayerService(), true);
            RegisterStartupDataServices();
        }

        static partial void RegisterStartupDataServices();

        /// <summary>
        /// The board's part of the game scene (GameStart.Board.cs).
        /// </summary>
        static partial void BuildBoard();

        private static GameObject Persistent(GameObject gameObject)
        {
            Object.DontDestroyOnLoad(gameObject);
            return gameObject;
        }

        private static void BuildGameScene()
        {
            GameObject windows = CreateWindowManager();
            AddWindow<InfoPopupWindow>(windows, "InfoPopupWindow", "InfoPopup", typeof(WidgetAnimationController), typeof(NetworkErrorHandler));
            AddWindow<StatusWindow>(windows, "StatusWindow", "InfoPopup");
            AddAccountSelectionWindow(windows);
            AddWindow<Window>(windows, "CollectionWindow", "Background", typeof(CloseWindowOnBack));
            AddWindow<Window>(windows, "CreditsWindow", "Popup", typeof(CloseWindowOnBack));
            AddWindow<Window>(windows, "AdBlockerPopupWindow", "Popup", typeof(CloseWindowOnBack));
            AddOptionsWindows(windows);
            AddWindow<IngameMenuWindow>(windows, "IngameMenuWindow", "Popup", typeof(CloseWindowOnBack));
            AddQuestAndRankingWindows(windows);
            AddCollectionWindows(windows);
            BuildMainMenu(windows);
            BuildMatch(windows);
            BuildCampaign(windows);
            AddFriendsWindow(windows);
            OpenWindowManager(windows);
            BuildBoard();
            // The start of the scene's objects comes last, after their own starts (the campaign
            // window it may open sets the background controller's skybox).
            new GameObject("GameSceneActivationCheck", typeof(GameSceneActivationCheck));
        }

        /// <summary>
        /// The match's windows (GameStart.Match.cs).
        /// </summary>
        static partial void BuildMatch(GameObject windows);

        static partial void AddQuestAndRankingWindows(GameObject windows);

        /// <summary>
        /// The campaign windows and the tutorials (GameStart.Campaign.cs).
        /// </summary>
        static partial void BuildCampaign(GameObject windows);

        /// <summary>
        /// The options, feedback and achievements part (GameStart.Options.cs), and its services.
        /// </summary>
        static partial void AddOptionsWindows(GameObject windows);

        static partial void RegisterOptionsServices();

        static partial void AddCollectionWindows(GameObject windows);

        static partial void AddFriendsWindow(GameObject windows);

        /// <summary>
        /// The window manager's canvas, inactive until its windows are in place, as a scene is
        /// whole before its objects wake.
        /// </summary>
        private static GameObject CreateWindowManager()
        {
            GameObject manager = new GameObject("Windows", typeof(RectTransform), typeof(Canvas));
            manager.SetActive(false);
            manager.AddComponent<MirageWindowsManager>();
            manager.AddComponent<BackButtonController>();
            return manager;
        }

        /// <summary>
        /// A window named after its ID, with the data the scene holds for it: ID, layer and
        /// orientation (Resources paths of the enum items). It is built inactive; one set active
        /// opens when the manager starts.
        /// </summary>
        private static T AddWindow<T>(GameObject manager, string id, string layer, params Type[] widgets) where T : Window
        {
            GameObject window = new GameObject(id, typeof(RectTransform), typeof(Canvas));
            window.transform.SetParent(manager.transform, false);
            window.SetActive(false);
            T component = window.AddComponent<T>();
            JsonUtility.FromJsonOverwrite("{\"id\": \"Enums/WindowIDs/" + id + "\", \"layer\": \"Enums/WindowLayers/" + layer
                + "\", \"orientationID\": \"Enums/OrientationIDs/Generic\", \"platformID\": \"Enums/PlatformIDs/Generic\"}", component);
            foreach (Type widget in widgets)
            {
                window.AddComponent(widget);
            }

            return component;
        }

        /// <summary>
        /// A list's row that a window clones (a prefab in the scene's data), kept under the
        /// inactive holder of the scene's prefabs.
        /// </summary>
        private static T Prefab<T>(T row) where T : Component
        {
            row.transform.SetParent(PrefabHolder().transform, false);
            return row;
        }

        private static GameObject PrefabHolder()
        {
            if (prefabs == null)
            {
                prefabs = new GameObject("Prefabs");
                prefabs.SetActive(false);
            }

            return prefabs;
        }

        /// <summary>
        /// The texts a widget's fields of the abstract TMP_Text name: a child of that name each.
        /// </summary>
        private static void Texts(Component widget, params string[] fields)
        {
            foreach (string field in fields)
            {
                GameObject text = new GameObject(field, typeof(RectTransform), typeof(TextMeshProUGUI));
                text.transform.SetParent(widget.transform, false);
                JsonUtility.FromJsonOverwrite("{\"" + field + "\": {\"instanceID\": " + text.GetComponent<TextMeshProUGUI>().GetInstanceID() + "}}", widget);
            }
        }

        private static void OpenWindowManager(GameObject manager)
        {
            MakePrefabs(manager);
            manager.SetActive(true);
        }

        /// <summary>
        /// A sub-prefab refers to a prefab, which a scene does not hold: each gets the template of
        /// its type (one a type, made whole, under an inactive holder) in place of the serializer's
        /// placeholder child; one the scene has given a prefab keeps it.
        /// </summary>
        private static void MakePrefabs(GameObject root)
        {
            GameObject holder = PrefabHolder();
            Dictionary<Type, Object> templates = new Dictionary<Type, Object>();
            Queue<SubPrefab> pending = new Queue<SubPrefab>(root.GetComponentsInChildren<SubPrefab>(true));
            while (pending.Count > 0)
            {
                SubPrefab subPrefab = pending.Dequeue();
                GameObject placeholder = subPrefab.PrefabObject as GameObject ?? (subPrefab.PrefabObject as Component)?.gameObject;
                if (placeholder != null && placeholder.transform.parent != subPrefab.transform)
                {
                    continue;
                }

                Type type = subPrefab.GetType();
                while (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(SubPrefab<>))
                {
                    type = type.BaseType;
                }

                type = type.GetGenericArguments()[0];
                if (!templates.TryGetValue(type, out Object template))
                {
                    GameObject prefab = new GameObject(type.Name, typeof(RectTransform));
                    prefab.transform.SetParent(holder.transform, false);
                    templates[type] = template = type == typeof(GameObject) ? prefab : prefab.AddComponent(type);
                    foreach (SubPrefab inner in prefab.GetComponentsInChildren<SubPrefab>(true))
                    {
                        pending.Enqueue(inner);
                    }
                }

                if (placeholder != null)
                {
                    Object.DestroyImmediate(placeholder);
                }

                JsonUtility.FromJsonOverwrite("{\"prefab\": {\"instanceID\": " + template.GetInstanceID() + "}}", subPrefab);
            }
        }
    }
}
