using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// Particles an animation can start and stop, known by their index.
    /// </summary>
    public class AnimationTriggers : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] particles;

        public void PlayParticle(int id)
        {
            particles[id].Play();
        }

        public void StopParticle(int id)
        {
            particles[id].Stop();
        }
    }
}
