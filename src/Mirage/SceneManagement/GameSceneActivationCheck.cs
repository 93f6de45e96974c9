/*
 * Calls OnGameSceneStart on every IOnGameSceneStart component on loaded scene objects. If
 * StartUpGameState is current when Start runs, this waits for StartUpTransition's end event;
 * otherwise it runs at once.
 */
using System.Collections.Generic;

using UnityEngine;

using Pelsara.Framework.Core;
using Pelsara.Mirage.StateMachine.Game;

namespace Pelsara.Mirage.SceneManagement
{
    public class GameSceneActivationCheck : MonoBehaviour
    {
        private void Start()
        {
            GameStateMachine stateMachine = ServiceLocator.Service<GameStateMachine>.Instance;

            if (stateMachine.GetState<StartUpGameState>().IsCurrentState)
            {
                stateMachine.GetTransition<StartUpTransition>().OnEndTransitionEvent += InitializeGameSceneObjects;
            }
            else
            {
                InitializeGameSceneObjects();
            }
        }

        private void InitializeGameSceneObjects()
        {
            var rootObjects = UnityEngine.Resources.FindObjectsOfTypeAll<GameObject>();

            List<IOnGameSceneStart> gameSceneElements = new List<IOnGameSceneStart>();
            for (int i = 0; i < rootObjects.Length; ++i)
            {
                // FindObjectsOfTypeAll also returns inactive objects and prefab assets; assets
                // have no valid scene and are skipped.
                if (!rootObjects[i].scene.IsValid()) continue;
                gameSceneElements.AddRange(rootObjects[i].GetComponents<IOnGameSceneStart>());
            }

            // All components are gathered before any is called, so objects created by these
            // callbacks are not called.
            for (int i = 0; i < gameSceneElements.Count; ++i)
            {
                gameSceneElements[i].OnGameSceneStart();
            }
        }
    }
}
