/*
 * Carries serialized text balloon content (title, description, sprite and a localized flag) and
 * pushes it into the TextBalloon instance when the sub-prefab is instantiated, but only in play
 * mode.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class TextBalloonSubPrefab : SubPrefab<TextBalloon>
    {
        [SerializeField]
        private string title;
        [SerializeField]
        private string description;
        [SerializeField]
        private Sprite sprite;
        [SerializeField]
        private bool localized;
        [Space]
        [Tooltip("This is a description for what the text balloon explains to make it easier to develop without having to look up what the localization text says. Not for end-users, only for developers")]
        [SerializeField, TextArea]
        private string developerExplanation;


        public override void OnInstantiate()
        {
            // Without this guard, instantiating in the editor outside play mode would also write
            // content into the balloon.
            if (Application.isPlaying)
            {
                Instance.SetContent(title, sprite, description, localized);
            }
        }
    }
}
