using UnityEngine;

namespace Pelsara.Framework.Audio {

    /// <summary>
    /// The tasks concerning sounds, music and ambiance.
    /// </summary>
    public interface IAudioService {

        /// <summary>
        /// Plays a provided sound.
        /// If the sound is an entry of the sfx library. It is pooled.
        /// Otherwise it will be destroyed after play state is finalized.
        /// </summary>
        /// <param name="context">The sound to be played.</param>
        /// <param name="delay">Delay to be added in seconds.</param>
        /// <returns>An audio player that was used to play the sound.</returns>
        AudioPlayer PlaySound(AudioContext context, double delay = 0d);

        /// <summary>
        /// Plays a provided sound.
        /// If the sound is an entry of the sfx library. It is pooled.
        /// Otherwise it will be destroyed after play state is finalized.
        /// </summary>
        /// <param name="source">The source that will emit the sound.</param>
        /// <param name="context">The sound to be played.</param>
        /// <param name="delay">Delay to be added in seconds.</param>
        /// <returns>An audio player that was used to play the sound.</returns>
        AudioPlayer PlaySound(GameObject source, AudioContext context, double delay = 0d);

        /// <summary>
        /// Plays a random sound from the provided collection.
        /// </summary>
        /// <param name="source">The source that will emit the sound.</param>
        /// <param name="contexts">The sound collection which will be randomly selected from.</param>
        /// <param name="delay">Delay to be added in seconds.</param>
        /// <returns>An audio player that was used to play the sound.</returns>
        AudioPlayer PlayRandomSound(GameObject source, AudioContext[] contexts, double delay = 0d);

        /// <summary>
        /// Plays a random sound from the provided collection.
        /// </summary>
        /// <param name="contexts">The sound collection which will be randomly selected from.</param>
        /// <param name="delay">Delay to be added in seconds.</param>
        /// <returns>An audio player that was used to play the sound.</returns>
        AudioPlayer PlayRandomSound(AudioContext[] contexts, double delay = 0d);

        /// <summary>
        /// Stop all the playing sounds. If true is provided for includePersistentSounds.
        /// Music and persisting sounds will be also stopped.
        /// </summary>
        /// <param name="includePersistentSounds">Should the music and persisting sounds will be also stopped.</param>
        void StopAllSounds(bool includePersistentSounds);

        /// <summary>
        /// Stops the provided sound if it is playing.
        /// </summary>
        /// <param name="context">The context of the sound.</param>
        /// <param name="hardStop">If set to false, sound will be stopped with a smooth decay rather than abrupt.</param>
        void StopPlayingSound(AudioContext context, bool hardStop = false);
    }
}
