/*
 * Shows a base's strength as a number on a TextMeshPro label and moves a transform vertically in
 * proportion to the remaining strength, both animated with DOTween. OnInitialize listens for
 * TileObjectStrengthChanged results aimed at this tile object and moves the display to the base's
 * starting strength. Each later change tweens the shown value, and bigger changes get longer
 * tweens. SetStrength is public and returns its sequence. Starting a new sequence kills the
 * previous one, so only one tween drives the label at a time.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public sealed class BaseStrengthIndicator : TileObjectResultTask
    {
        [SerializeField]
        private TextMeshPro label;

        [SerializeField]
        private Transform offsetTransform;

        [SerializeField]
        private Transform boltTargetTransform;

        [SerializeField]
        private float minHealthOffset;

        [SerializeField]
        private float maxHealthOffset;

        private ServiceReference<IGameService> gameService;

        private int maxStrength;
        private int currentStrength;
        private float animatedStrength;

        private Sequence strengthSequence;
        
        /// <summary>
        /// Returns boltTargetTransform, not offsetTransform.
        /// </summary>
        public Transform IndicatorPosition => boltTargetTransform;
        
        protected override void OnInitialize()
        {
            gameService.Reference.GameResultQueue.AddResultListener<TileObjectStrengthChanged>(
                OnStrengthChanged,
                IsResultForMe);

            // The starting strength becomes the maximum that scales the offset. The cast requires
            // tileObject to be a Base.
            maxStrength = ((Base) tileObject).Strength;
            // A zero-length tween sets the display to full strength with no visible animation.
            SetStrength(maxStrength, 0);
        }

        public override void OnReset()
        {
            gameService.Reference.GameResultQueue.RemoveResultListener<TileObjectStrengthChanged>(
                OnStrengthChanged,
                IsResultForMe);
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
        {
            // Negative strengths are shown as 0.
            int strength = Mathf.Max(0, gameResult.Strength);
            int difference = Mathf.Abs(currentStrength - strength);
            // Example: going from 10 to 4 is a difference of 6, giving 1 + 6 × 0.1 = 1.6 seconds.
            float time = 1f + difference * 0.1f;
            SetStrength(strength, time);
        }
        
        public Sequence SetStrength(int strength, float duration)
        {
            currentStrength = strength;
            // Killing the running sequence stops two tweens from writing the label at once.
            if (strengthSequence != null)
                strengthSequence.Kill();

            strengthSequence = DOTween.Sequence();

            // The tween starts from animatedStrength, the value currently on screen, so an
            // interrupted tween continues from where it stopped rather than jumping.
            strengthSequence.Append(DOTween.To(() => animatedStrength, x =>
            {
                animatedStrength = x;

                SetOffset(animatedStrength);

                // The label shows the rounded in-between value, so the number counts up or down
                // during the tween.
                int displayedStrength = Mathf.RoundToInt(animatedStrength);
                label.text = displayedStrength.ToString();
            }, strength, duration));

            strengthSequence.Play();
            return strengthSequence;
        }

        private void SetOffset(float strength)
        {
            Vector3 position = offsetTransform.localPosition;
            // The ratio maps strength 0 to minHealthOffset and maxStrength to maxHealthOffset.
            // Mathf.Lerp clamps the ratio, so strengths above the starting value stay at
            // maxHealthOffset.
            position.y = Mathf.Lerp(minHealthOffset, maxHealthOffset, strength / maxStrength);
            offsetTransform.localPosition = position;
        }
    }
}
