/*
 * A sub-prefab of LocalizationPrefab that, once instantiated in play mode, assigns the serialized
 * key to the instance; in edit mode it does nothing.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class LocalizationSubPrefab : SubPrefab<LocalizationPrefab>
    {
        [SerializeField]
        private string key;

        public override void OnInstantiate()
        {
            if (Application.isPlaying)
            {
                Instance.SetKey(key);
            }
        }
    }
}
