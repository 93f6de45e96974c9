using System;
using System.Collections.Generic;
using Obbetro;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.SubPrefab;
using Pelsara.Framework.TweakPanel;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Obbetro;
using Pelsara.Pangaea.Client;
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
            Persistent(new GameObject("AudioManager", typeof(AudioManager)));
            if (Debug.isDebugBuild)
            {
                new GameObject("CommandTester", typeof(CommandTester));
                Persistent(new GameObject("TweakPanel", typeof(TweakPanelService)));
            }

            GameObject windows = CreateWindowManager();
            AddWindow<InfoPopupWindow>(windows, "InfoPopupWindow", "InfoPopup", typeof(WidgetAnimationController));
            AddWindow<StatusWindow>(windows, "StatusWindow", "InfoPopup");
            AddWindow<UpdateMessageWindow>(windows, "UpdateMessageWindow", "Popup");
            OpenWindowManager(windows);
        }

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

        private static GameObject Persistent(GameObject gameObject)
        {
            Object.DontDestroyOnLoad(gameObject);
            return gameObject;
        }

        private static void BuildGameScene()
        {
            GameObject windows = CreateWindowManager();
            AddWindow<InfoPopupWindow>(windows, "InfoPopupWindow", "InfoPopup", typeof(WidgetAnimationController));
            AddWindow<StatusWindow>(windows, "StatusWindow", "InfoPopup");
            AddWindow<Window>(windows, "CollectionWindow", "Background", typeof(CloseWindowOnBack));
            AddWindow<Window>(windows, "CampaignStageWindow", "Background", typeof(CloseWindowOnBack));
            AddWindow<Window>(windows, "CreditsWindow", "Popup", typeof(CloseWindowOnBack));
            AddWindow<Window>(windows, "AdBlockerPopupWindow", "Popup", typeof(CloseWindowOnBack));
            AddWindow<Window>(windows, "GameplayOptionsWindow", "Popup", typeof(CloseWindowOnBack));
            AddCollectionWindows(windows);
            OpenWindowManager(windows);
        }

        static partial void AddCollectionWindows(GameObject windows);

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

        private static void OpenWindowManager(GameObject manager)
        {
            MakePrefabs(manager);
            manager.SetActive(true);
        }

        /// <summary>
        /// A sub-prefab refers to a prefab, which a scene does not hold: each gets the template of
        /// its type (one a type, made whole, under an inactive holder) in place of the serializer's
        /// placeholder child.
        /// </summary>
        private static void MakePrefabs(GameObject root)
        {
            GameObject holder = new GameObject("Prefabs");
            holder.SetActive(false);
            Dictionary<Type, Object> templates = new Dictionary<Type, Object>();
            Queue<SubPrefab> pending = new Queue<SubPrefab>(root.GetComponentsInChildren<SubPrefab>(true));
            while (pending.Count > 0)
            {
                SubPrefab subPrefab = pending.Dequeue();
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
                    templates[type] = template = type == typeof(GameObject) ? prefab : (Object)prefab.AddComponent(type);
                    foreach (SubPrefab inner in prefab.GetComponentsInChildren<SubPrefab>(true))
                    {
                        pending.Enqueue(inner);
                    }
                }

                GameObject placeholder = subPrefab.PrefabObject as GameObject ?? (subPrefab.PrefabObject as Component)?.gameObject;
                if (placeholder != null && placeholder.transform.parent == subPrefab.transform)
                {
                    Object.DestroyImmediate(placeholder);
                }

                JsonUtility.FromJsonOverwrite("{\"prefab\": {\"instanceID\": " + template.GetInstanceID() + "}}", subPrefab);
            }
        }
    }
}
