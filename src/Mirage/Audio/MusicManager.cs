/*
 * Plays menu and battle music and per-board ambient loops through the audio service, and maps
 * saved music and sound-effect volume settings onto two exposed mixer parameters. On registration
 * it hooks game-state enter events and the environment-loaded callback. Entering the menu or
 * gameplay state swaps the music, loading a board starts its ambient, and game over stops the
 * ambient. Volume and mute values live in DataStorage under option keys; every setter stores the
 * value and then recomputes the mixer level, and the stored values are first pushed to the mixer
 * one frame after registration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using Pelsara.Mirage.Client.Board;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Attributes;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.UI.Windows.Options;

namespace Pelsara.Mirage.Audio
{
    public class MusicManager : MonoBehaviour, IMusicService, IOnRegister
    {
        private const string MUSIC_VOLUME_PARAMETER = "MusicVolume";
        private const string SFX_VOLUME_PARAMETER = "SFXVolume";

        private ServiceReference<IAudioService> audioManager;
        private ServiceReference<GameStateMachine> stateMachine;

        [Header("Master Mixer")]
        [SerializeField]
        private AudioMixer audioMixer;

        [Header("Music AudioContexts")]
        [SerializeField]
        private AudioContext mainMenuMusic;
        [SerializeField]
        private AudioContext battleMusic;

        /// <summary>
        /// One ambient per BoardLayout value, indexed by the layout's integer value; an empty slot
        /// means that board plays no ambient.
        /// </summary>
        [Header("Ambient AudioContexts")]
        [SerializeField, EnumAsIndex(typeof(BoardLayout))]
        private AudioContext[] ambients;

        private AudioPlayer musicPlayer;
        private AudioContext currentMusic;

        private AudioPlayer ambientPlayer;
        private AudioContext currentAmbient;

        public bool IsMusicMuted
        {
            get { return DataStorage<OptionsDataKey>.GetData(OptionsDataKey.MusicMuted, false); }
            set
            {
                DataStorage<OptionsDataKey>.SetData(OptionsDataKey.MusicMuted, value);
                UpdateMusicVolume();
            }
        }

        public bool IsSoundMuted
        {
            get { return DataStorage<OptionsDataKey>.GetData(OptionsDataKey.SoundFXMuted, false); }
            set
            {
                DataStorage<OptionsDataKey>.SetData(OptionsDataKey.SoundFXMuted, value);
                UpdateSoundVolume();
            }
        }

        void IOnRegister.OnRegister()
        {
            stateMachine.Reference.GetState<MenuGameState>().OnEnterEvent += PlayMenuMusic;
            stateMachine.Reference.GetState<GameplayState>().OnEnterEvent += PlayGameMusic;

            EnvironmentLoader.onLoadedCallBack += PlaySceneAmbient;
            stateMachine.Reference.GetState<GameOverGameState>().OnEnterEvent += StopAmbient;
            
            StartCoroutine(InitializeAudioMixerAfterFrameRoutine());
        }

        public float MusicVolume
        {
            get { return DataStorage<OptionsDataKey>.GetData(OptionsDataKey.MusicVolume, 1f); }
            set
            {
                DataStorage<OptionsDataKey>.SetData(OptionsDataKey.MusicVolume, value);
                UpdateMusicVolume();
            }
        }

        public float SoundVolume
        {
            get { return DataStorage<OptionsDataKey>.GetData(OptionsDataKey.SoundFXVolume, 1f); }
            set
            {
                DataStorage<OptionsDataKey>.SetData(OptionsDataKey.SoundFXVolume, value);
                UpdateSoundVolume();
            }
        }

        /// <summary>
        /// Mute wins over the slider: a muted channel is sent volume 0, which GetVolumeDecibel
        /// turns into -80 dB, while the saved volume stays untouched for when it is unmuted.
        /// </summary>
        private void UpdateMusicVolume()
        {
            float volume = IsMusicMuted ? 0f : MusicVolume;
            SetVolume(volume, MUSIC_VOLUME_PARAMETER);
        }

        private void UpdateSoundVolume()
        {
            float volume = IsSoundMuted ? 0f : SoundVolume;
            SetVolume(volume, SFX_VOLUME_PARAMETER);
        }

        private IEnumerator InitializeAudioMixerAfterFrameRoutine()
        {
            // Waits one frame before writing the saved levels to the mixer, so they are applied on
            // the frame after registration rather than during it.
            yield return null;

            UpdateMusicVolume();
            UpdateSoundVolume();
        }

        /// <summary>
        /// Stops the previous track with a non-hard stop before starting the new one, so only one
        /// music context is tracked at a time.
        /// </summary>
        public void PlayMusic(AudioContext context, double delay = 0)
        {
            if (currentMusic != null)
            {
                audioManager.Reference.StopPlayingSound(currentMusic, hardStop: false);
            }

            currentMusic = context;

            musicPlayer = audioManager.Reference.PlaySound(context, 0);
        }

        public void PlaySceneAmbient(BoardLayout board)
        {
            // Bounds check on the layout's integer value: with seven ambients, a layout value of 7
            // or a negative value plays nothing, as does an empty slot.
            if (board >= 0 && board < (BoardLayout)ambients.Length && ambients[(int)board] != null)
                PlayAmbient(ambients[(int)board], 0);
        }

        public void PlayAmbient(AudioContext context, double delay = 0)
        {
            if (currentAmbient != null)
            {
                audioManager.Reference.StopPlayingSound(currentAmbient, hardStop: false);
            }

            currentAmbient = context;

            ambientPlayer = audioManager.Reference.PlaySound(context, 0);
        }

        /// <summary>
        /// Called on entering the game-over state; it requests a non-hard stop and drops the
        /// ambient player handle.
        /// </summary>
        public void StopAmbient()
        {
            if (currentAmbient != null)
            {
                audioManager.Reference.StopPlayingSound(currentAmbient, hardStop: false);
            }

            ambientPlayer = null;
        }

        private void PlayMenuMusic()
        {
            PlayMusic(mainMenuMusic);        
        }

        private void PlayGameMusic()
        {
            PlayMusic(battleMusic);            
        }
        
        public void PauseMusic()
        {
            if (musicPlayer != null)
            {
                musicPlayer.Pause();
            }
        }

        public void ResumeMusic()
        {
            if (musicPlayer != null)
            {
                musicPlayer.Resume();
            }
        }

        private void StopMusic()
        {
            if (currentMusic != null)
            {
                audioManager.Reference.StopPlayingSound(currentMusic, hardStop: false);
            }

            musicPlayer = null;
        }

        /// <summary>
        /// Maps a 0..1 slider value to decibels as -(1/80)^(1.25*factor - 1). A value of 0 gives
        /// -80 dB, 0.5 about -5.2 dB, 0.8 gives -1 dB and 1 about -0.3 dB, so most of the
        /// attenuation sits at the low end.
        /// </summary>
        private float GetVolumeDecibel(float factor)
        {
            var lowDB = -80;
            return -1f * Mathf.Pow(1f / Mathf.Abs(lowDB), factor * 1.25f - 1f);
        }

        private void SetVolume(float volume, string parameterName)
        {
            audioMixer.SetFloat(parameterName, GetVolumeDecibel(volume));
        }
    }
}
