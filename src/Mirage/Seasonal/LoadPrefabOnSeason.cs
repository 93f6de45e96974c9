/*
 * Seasonal behaviour that instantiates a sub-prefab under itself on the first window-show hook,
 * then activates or deactivates that instance as the window gains or loses focus.
 */
using UnityEngine;

using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.Seasonal
{
    public class LoadPrefabOnSeason : SeasonalBehaviour, IOnWindowFocus, IOnWindowUnfocus
    {
        [SerializeField]
        private ResourceGameObject subPrefab;

        private GameObject instance;

        public void OnWindowFocus()
        {
            // Focus changes before the first show have no instance and are ignored.
            if (instance == null)
            {
                return;
            }

            instance.SetActive(true);
        }

        public void OnWindowUnfocus()
        {
            if (instance == null)
            {
                return;
            }

            instance.SetActive(false);
        }

        protected override void OnAssignedWindowShow()
        {
            if (instance != null)
            {
                return;
            }

            instance = Instantiate(subPrefab.Get(this));
            // worldPositionStays false keeps the prefab's local transform relative to this object.
            instance.transform.SetParent(this.transform, false);
        }
    }
}
