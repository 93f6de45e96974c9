/*
 * Plays sounds on reused AudioPlayer children. Each request takes an idle player or adds a new
 * one, moves it to the source and starts the context on it. Players are never removed, and
 * stopping walks the same list.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// Plays sounds on a pool of AudioPlayer children, taking an idle one or adding one. Registers
    /// itself as the audio service.
    /// </summary>
    public class AudioManager : MonoBehaviour, IAudioService
    {
        private readonly List<AudioPlayer> players = new List<AudioPlayer>();

        private void Awake()
        {
            // replace is true, so a later manager takes the registration over from an earlier one
            // instead of throwing.
            Service<IAudioService>.Register(this, true);
        }

        public AudioPlayer PlaySound(AudioContext context, double delay = 0d)
        {
            return PlaySound(gameObject, context, delay);
        }

        /// <summary>
        /// A context without a clip plays nothing and gives null.
        /// </summary>
        public AudioPlayer PlaySound(GameObject source, AudioContext context, double delay = 0d)
        {
            if (context == null || context.Clip == null)
            {
                return null;
            }

            // Busy covers a paused player and one still fading out after a soft stop, so neither
            // is taken over here.
            AudioPlayer player = players.Find(p => !p.IsBusy);
            if (player == null)
            {
                player = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
                player.transform.SetParent(transform);
                players.Add(player);
            }

            // The position is copied once, so the player does not follow a source that moves.
            player.transform.position = source.transform.position;
            player.Play(context, delay);
            return player;
        }

        public AudioPlayer PlayRandomSound(GameObject source, AudioContext[] contexts, double delay = 0d)
        {
            if (contexts == null || contexts.Length == 0)
            {
                return null;
            }

            // Random.Range with ints excludes the upper bound, so three contexts give index 0, 1
            // or 2.
            return PlaySound(source, contexts[Random.Range(0, contexts.Length)], delay);
        }

        public AudioPlayer PlayRandomSound(AudioContext[] contexts, double delay = 0d)
        {
            return PlayRandomSound(gameObject, contexts, delay);
        }

        public void StopAllSounds(bool includePersistentSounds)
        {
            foreach (AudioPlayer player in players)
            {
                // Persistent sounds are kept unless includePersistentSounds is set, and every
                // match stops at once, without the fade.
                if (player.IsBusy && (includePersistentSounds || !player.Context.IsPersistent))
                {
                    player.Stop(true);
                }
            }
        }

        public void StopPlayingSound(AudioContext context, bool hardStop = false)
        {
            foreach (AudioPlayer player in players)
            {
                // Contexts compare by reference, so only players started from this very object
                // stop.
                if (player.IsBusy && player.Context == context)
                {
                    player.Stop(hardStop);
                }
            }
        }
    }
}
