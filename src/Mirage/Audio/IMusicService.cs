/*
 * Declares music playback with optional delay, pausing and resuming, and settable mute flags and
 * volumes for music and sound.
 */
using Pelsara.Framework.Audio;

namespace Pelsara.Mirage.Audio
{

    public interface IMusicService
    {
        void PlayMusic(AudioContext context, double delay = 0.0);
        void PauseMusic();
        void ResumeMusic();
        bool IsMusicMuted { get; set; }
        bool IsSoundMuted { get; set; }
        float MusicVolume { get; set; }
        float SoundVolume { get; set; }
    }
}
