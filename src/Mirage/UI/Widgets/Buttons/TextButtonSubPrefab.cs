/*
 * Sub-prefab wrapper that pushes its serialized label text and sprite into the TextButton instance
 * on creation; empty values hide those parts.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class TextButtonSubPrefab : SubPrefab<TextButton>
    {
        [SerializeField]
        protected string text;
        
        [SerializeField]
        protected Sprite sprite;
		
        public override void OnInstantiate()
        {
            Instance.SetText(text);
            Instance.SetImage(sprite);
        }
    }
}
