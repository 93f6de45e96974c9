/*
 * Slides a UI element horizontally between its authored anchored position and a spot one width off
 * to the left or right. When the owning window initializes, it records both positions and snaps to
 * the chosen start one without a tween. AnimateToOnScreen and AnimateToOffScreen then tween
 * anchoredPosition with DOTween over tweenTime, or snap when asked. Both rely on that
 * initialization having run first.
 */
using DG.Tweening;
using Pelsara.Framework.UserInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class AnimateOnOffScreen : MonoBehaviour, 
        IOnWindowInitialized
    {
        #region Enums

        private enum Position { OffScreen, OnScreen }
        private enum Direction { Left, Right }

        #endregion

        #region Inspector Variables

        [SerializeField] private Position startPosition = Position.OffScreen;
        [SerializeField] private Direction screenDirection = Direction.Left;
        [SerializeField] private float tweenTime = 0.3f;

        #endregion

        #region Components

        RectTransform rectTransform = default;

        #endregion

        #region Internal Variables

        Vector2 onScreenPosition = default;
        Vector2 offScreenPosition = default;

        #endregion

        #region Implementation

        private void SetupTargetPositions()
        {
            // The on-screen position is whatever the layout holds at initialization. The
            // off-screen one is offset by one rect width; for example, anchored x 100 with width
            // 300 gives off-screen x -200 for Left and 400 for Right.
            onScreenPosition = rectTransform.anchoredPosition;
            offScreenPosition = rectTransform.anchoredPosition;

            switch (screenDirection)
            {
                case Direction.Left:
                    offScreenPosition.x -= rectTransform.rect.width;
                    break;

                case Direction.Right:
                    offScreenPosition.x += rectTransform.rect.width;
                    break;

                // Covers serialized values outside the enum, falling back to the left.
                default:
                    offScreenPosition.x -= rectTransform.rect.width; // assume it is off to the left if no direction is set
                    Debug.LogError("Missing DIRECTION for on/off screen animation!!");
                    break;
            }
        }

        private void SetupStartPosition()
        {
            Vector2 startPos = Vector2.zero;
            switch (startPosition)
            {
                case Position.OffScreen:
                    startPos = offScreenPosition;
                    break;

                case Position.OnScreen:
                    startPos = onScreenPosition;
                    break;

                // Covers serialized values outside the enum.
                default:
                    // go wth off scrten as backup value
                    startPos = offScreenPosition;
                    Debug.LogError("Missing POSITION for on/off screen animation!!");

                    break;
            }

            // Start placement is immediate, so the element does not visibly travel when the window
            // opens.
            AnimateToPosition(startPos, true);
        }

        private void AnimateToPosition(Vector2 targetPosition, bool skipTween = false)
        {
            if (skipTween)
            {
                rectTransform.anchoredPosition = targetPosition;
                return;
            }

            // Tweens anchoredPosition to the target over tweenTime seconds.
            rectTransform.DOAnchorPos(targetPosition, tweenTime);
        }

        public void AnimateToOnScreen(bool skipTween = false)
        {
            AnimateToPosition(onScreenPosition, skipTween);
        }

        public void AnimateToOffScreen(bool skipTween = false)
        {
            AnimateToPosition(offScreenPosition, skipTween);
        }

        #endregion

        #region Unity

        public void OnWindowInitialized(Window window)
        {
            rectTransform = GetComponent<RectTransform>();

            // Targets must be computed before the start position, which reads them.
            SetupTargetPositions();
            SetupStartPosition();
        }

        #endregion
    }
}
