// Stand-in of UnityEngine.AudioSource: a clip plays for its length on the game clock; nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] private bool playing, paused;
        [NonSerialized] private float startTime, pausedAt;

        public bool isPlaying
        {
            // Playback is timed on scaled Time.time, so a changed time scale stretches or freezes
            // a clip here, while Unity's audio plays on regardless of Time.timeScale.
            get { return playing && !paused && (loop || Time.time < startTime + (clip != null ? clip.length : 0f)); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            playing = true;
            paused = false;
            startTime = Time.time + delay;
        }

        public void Stop() { playing = paused = false; }

        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startTime += Time.time - pausedAt;
        }

        public override string DescribeState()
        {
            return isPlaying ? "playing " + (clip != null ? clip.name : "") : null;
        }
    }
}
