using System;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// A sound as set in the inspector: its clip and how it plays. Plays through the audio
    /// service.
    /// </summary>
    [Serializable]
    public class AudioContext
    {
        [SerializeField]
        private AudioClip clip;

        /// <summary>
        /// Looping and Persistent are honoured; the other options are not.
        /// </summary>
        [SerializeField]
        private AudioOption options;

        public AudioClip Clip
        {
            get { return clip; }
        }

        public bool IsLooping
        {
            get { return (options & AudioOption.Looping) != 0; }
        }

        public bool IsPersistent
        {
            get { return (options & AudioOption.Persistent) != 0; }
        }

        public void Play()
        {
            Play(0d);
        }

        public void Play(double delay)
        {
            Service<IAudioService>.Instance.PlaySound(this, delay);
        }

        public void Stop()
        {
            Service<IAudioService>.Instance.StopPlayingSound(this);
        }
    }
}
