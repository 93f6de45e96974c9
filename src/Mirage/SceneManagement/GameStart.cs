using Pelsara.Framework.Audio;
using Pelsara.Framework.TweakPanel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage.SceneManagement
{
    /// <summary>
    /// The code form of the game's scenes: registers the builders of the splash scene (build
    /// index 0) and the game scene (build index 1), which create the objects those scenes hold.
    /// </summary>
    public static class GameStart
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
            Persistent(new GameObject("AudioManager", typeof(AudioManager)));
            if (Debug.isDebugBuild)
            {
                new GameObject("CommandTester", typeof(CommandTester));
                Persistent(new GameObject("TweakPanel", typeof(TweakPanelService)));
            }
        }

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
