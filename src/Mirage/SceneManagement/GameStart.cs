using Obbetro;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.TweakPanel;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Obbetro;
using Pelsara.Pangaea.Client;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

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
        }
    }
}
