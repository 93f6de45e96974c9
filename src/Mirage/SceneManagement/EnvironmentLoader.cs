/*
 * Loads the scene for a BoardLayout additively and notifies listeners once it is active.
 * LoadEnvironment stores the layout and start time, subscribes to sceneLoaded and starts the async
 * load; the handler reports load end to analytics, unsubscribes so it runs once per load, then
 * after 0.01 seconds activates the scene and calls both callbacks.
 */
using Pelsara.Framework.Core;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Data;
using System;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage.SceneManagement
{
    public static class EnvironmentLoader
    {
        private static Action onLoadedCallback;
        /// <summary>
        /// Public callback receiving the loaded layout; it runs after the private one and is called
        /// without a null check, so it must be assigned before a load completes.
        /// </summary>
        public static Action<BoardLayout> onLoadedCallBack;
        private static BoardLayout loadedBoardLayout;

        public static void LoadEnvironment(BoardLayout boardLayout, Action onLoadedCallback)
        {
            EnvironmentLoader.onLoadedCallback = onLoadedCallback;
            DataStorage<AnalyticsDataKey>.SetData<DateTime>(AnalyticsDataKey.TimeLoadingStarted, DateTime.Now);
            loadedBoardLayout = boardLayout;
            SceneManager.sceneLoaded += OnEnvironmentLoaded;

            SceneManager.LoadSceneAsync(GetSceneIndex(boardLayout), LoadSceneMode.Additive);
        }

        public static void UnloadCurrentEnvironment()
        {
            SceneManager.UnloadScene(GetSceneIndex(loadedBoardLayout));
        }

        private static int GetSceneIndex(BoardLayout boardLayout)
        {
            const int firstGameSceneOffset = 1;

            // Layout values map to build indices shifted by one: value 0 loads index 1, value 2
            // loads index 3.
            return (int)(boardLayout) + firstGameSceneOffset;
        }

        private static void OnEnvironmentLoaded(Scene scene, LoadSceneMode mode)
        {
            ServiceLocator.Service<IAnalyticsService>.Instance.LoadingEnds("Gameplay");

            SceneManager.sceneLoaded -= OnEnvironmentLoaded;

            Routine.WaitForSeconds(0.01f, () =>
            {
                SceneManager.SetActiveScene(scene);

                onLoadedCallback();
                onLoadedCallBack(loadedBoardLayout);
            });
        }
    }
}
