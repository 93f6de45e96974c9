/*
 * Plays a random clip from an assigned audio group whenever a Button on this object or its
 * children is clicked, or a Toggle on this object changes value.
 */
using Pelsara.Framework.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.Audio
{
    public class PlayAudioOnClick : MonoBehaviour
    {
        [SerializeField]
        private AudioGroup onClickAudioGroup;

        private Button button;
        private Toggle toggle;

        public AudioGroup OnClickAudioGroup { get { return onClickAudioGroup; } set { onClickAudioGroup = value; } }
        /// <summary>
        /// Looked up lazily and cached; GetComponentInChildren also searches this object itself,
        /// while the toggle lookup below checks this object only.
        /// </summary>
        private Button Button
        {
            get
            {
                if (button == null)
                {
                    button = GetComponentInChildren<Button>();
                }

                return button;
            }
        }

        private Toggle Toggle
        {
            get
            {
                if (toggle == null)
                {
                    toggle = GetComponent<Toggle>();
                }

                return toggle;
            }
        }

        void Awake()
        {
            if (Button != null)
            {
                Button.onClick.AddListener(PlaySound);
            }

            // The listener ignores the new toggle state, so switching on and switching off both
            // play a sound.
            if (Toggle != null)
            {
                Toggle.onValueChanged.AddListener((arg0) => PlaySound());
            }
        }

        void OnDestroy()
        {
            if (Button != null)
            {
                Button.onClick.RemoveListener(PlaySound);
            }

            if (Toggle != null)
            {
                Toggle.onValueChanged.RemoveListener((arg0) => PlaySound());
            }
        }

        private void PlaySound()
        {
            // Skips playback while this object is itself set inactive.
            if (!gameObject.activeSelf)
                return;

            if (onClickAudioGroup != null)
                onClickAudioGroup.PlayRandom();
        }
    }
}
