/*
 * Registers itself as a service and shakes its transform's local position with DOTween, putting it
 * back at the position it had before the shake when the shake finishes or is replaced.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class CameraEffects : MonoBehaviour
    {
        private DG.Tweening.Tweener activeTween;
        private Vector3 restPosition;

        private void Awake()
        {
            Service<CameraEffects>.Register(this, true);
        }

        private void OnDestroy()
        {
            Service<CameraEffects>.Unregister();
        }

        public DG.Tweening.Tweener Shake(float duration, Vector3 strength, int vibrato = 15, float randomness = 40f, bool snapping = false, bool fadeOut = true)
        {
            // Killing first restores any running shake to its rest position, so the new rest
            // position is not captured from a mid-shake offset.
            KillActiveTween();
            restPosition = transform.localPosition;

            activeTween = transform.DOShakePosition(duration, strength, vibrato, randomness, snapping, fadeOut)
                                   .OnComplete(MoveToRestPosition);
            return activeTween;
        }

        private void MoveToRestPosition()
        {
            KillActiveTween();
        }

        private void KillActiveTween()
        {
            if (activeTween != null && activeTween.IsActive())
            {
                activeTween.Kill();
                transform.localPosition = restPosition;
            }
        }
    }
}
