/*
 * Additively loads a named scene on the window-show hook and unloads it after the window hides.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Routines;
using System.Collections;

namespace Pelsara.Mirage.Seasonal
{
    public class LoadSceneOnSeason : SeasonalBehaviour, IOnWindowHide
    {
        [SerializeField]
        private string sceneName;

        private bool unload;

        public void OnWindowHide()
        {
            unload = true;
        }

        protected override void OnAssignedWindowShow()
        {
            // Cleared so a hide from an earlier showing does not end this one.
            unload = false;

            Routine.Start(LoadRoutine());
        }

        private IEnumerator LoadRoutine()
        {
            var load = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            yield return load;

            // Polled each frame; a hide arriving during loading takes effect only once the load
            // finishes.
            while (!unload)
            {
                yield return null;
            }
            
            SceneManager.UnloadScene(SceneManager.GetSceneByName(sceneName));
        }
    }
}
