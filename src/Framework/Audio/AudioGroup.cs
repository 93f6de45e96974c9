/*
 * Hands its whole set of sounds to the audio service, which picks and plays one; stopping asks the
 * service to stop every sound in turn.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// Sounds of which one, picked at random, is played at a time.
    /// </summary>
    [Serializable]
    public class AudioGroup
    {
        [SerializeField]
        private AudioContext[] contexts;

        public void PlayRandom()
        {
            PlayRandom(0f);
        }

        public void PlayRandom(float delay)
        {
            Service<IAudioService>.Instance.PlayRandomSound(contexts, delay);
        }

        public void Stop()
        {
            // The group keeps no record of which sound was picked, so each one is stopped.
            foreach (AudioContext context in contexts)
            {
                Service<IAudioService>.Instance.StopPlayingSound(context);
            }
        }
    }
}
