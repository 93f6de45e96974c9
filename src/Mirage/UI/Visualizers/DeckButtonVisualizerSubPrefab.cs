/*
 * Sub-prefab wrapper that, once instantiated, sizes its DeckButtonVisualizer's RectTransform to
 * the serialized width and height, 330 by 570 by default.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers {
    public class DeckButtonVisualizerSubPrefab : SubPrefab<DeckButtonVisualizer> {
        [SerializeField]
        private float width = 330;
        [SerializeField]
        private float height = 570;
        public override void OnInstantiate() 
        {
            Instance.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }
    }
}
