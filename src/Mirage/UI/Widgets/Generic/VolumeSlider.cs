/*
 * Binds a slider to one volume setting in IMusicService, chosen by volumeType. On enable it shows
 * the stored value. On change it writes the value back and plays a random clip from confirmGroup
 * when one is set. AMBIENT reads and writes nothing.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class VolumeSlider : MonoBehaviour
    {
        private enum VolumeType
        {
            SFX, MUSIC, AMBIENT
        }

        [SerializeField] private AudioGroup confirmGroup;
        [SerializeField] private Slider slider;
        [SerializeField] private VolumeType volumeType;
        
        private void Start()
        {
            // Unity calls Start after the first OnEnable, so the initial slider value set there
            // does not reach OnValueChanged.
            slider.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnEnable()
        {
            float value = 0.0f;

            switch (volumeType)
            {
                case VolumeType.SFX:
                    value = Service<IMusicService>.Instance.SoundVolume;
                    break;
                case VolumeType.MUSIC:
                    value = Service<IMusicService>.Instance.MusicVolume;
                    break;
                case VolumeType.AMBIENT:
                    // AMBIENT leaves value at 0, so the slider shows zero.
                    break;
            }
            
            slider.value = value;
        }

        private void OnValueChanged(float value)
        {
            switch (volumeType)
            {
                case VolumeType.SFX:
                    Service<IMusicService>.Instance.SoundVolume = value;
                    break;
                case VolumeType.MUSIC:
                    Service<IMusicService>.Instance.MusicVolume = value;
                    break;
                case VolumeType.AMBIENT:
                    // AMBIENT changes nothing, but the confirm sound below still plays.
                    break;
            }

            if (confirmGroup != null)
            {
                confirmGroup.PlayRandom();
            }
        }
    }
}
