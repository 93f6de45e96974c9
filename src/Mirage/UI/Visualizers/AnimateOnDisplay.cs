using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class AnimateOnDisplay : MonoBehaviour, IDataVisualizer
    {
        [SerializeField] private Transform transformToAnimate;
        [SerializeField] private Vector3 relativePositionFrom;
        [SerializeField] private float duration;
        [SerializeField] private Ease easeType;

        public void Create() {}

        /// <summary>
        /// Each display moves the transform from its current local position offset by
        /// relativePositionFrom back to that position, using the configured ease.
        /// </summary>
        public void Display()
        {
            transformToAnimate
                .DOLocalMove(relativePositionFrom, duration)
                .From(true)
                .SetEase(easeType);
        }

        public void Release() {}
        public void Reset() {}
    }
}
