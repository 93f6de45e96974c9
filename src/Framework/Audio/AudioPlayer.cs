using System.Collections;
using UnityEngine;

namespace Pelsara.Framework.Audio
{
    /// <summary>
    /// Plays one sound at a time on its own AudioSource. Busy while the sound is due, playing or
    /// paused; the audio service reuses it once it is not.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : MonoBehaviour
    {
        private const float FADE_OUT_SECONDS = 0.5f;

        private AudioSource source;
        private bool paused;

        public AudioContext Context { get; private set; }

        public bool IsBusy
        {
            get { return paused || source.isPlaying; }
        }

        private void Awake()
        {
            source = GetComponent<AudioSource>();
        }

        public void Play(AudioContext context, double delay)
        {
            StopAllCoroutines();
            Context = context;
            paused = false;
            source.clip = context.Clip;
            source.loop = context.IsLooping;
            source.volume = 1f;
            source.PlayDelayed((float)delay);
        }

        public void Pause()
        {
            paused = true;
            source.Pause();
        }

        public void Resume()
        {
            paused = false;
            source.UnPause();
        }

        /// <summary>
        /// Without hardStop the sound fades out before it stops.
        /// </summary>
        public void Stop(bool hardStop)
        {
            paused = false;
            if (hardStop || !source.isPlaying)
            {
                source.Stop();
                return;
            }

            StartCoroutine(FadeOutRoutine());
        }

        private IEnumerator FadeOutRoutine()
        {
            float startVolume = source.volume;
            for (float time = 0f; time < FADE_OUT_SECONDS; time += UnityEngine.Time.unscaledDeltaTime)
            {
                source.volume = Mathf.Lerp(startVolume, 0f, time / FADE_OUT_SECONDS);
                yield return null;
            }

            source.Stop();
        }
    }
}
