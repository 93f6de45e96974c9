/*
 * Drives the animator that shows a card moving onto or out of a board tile, through static calls
 * backed by a single scene instance. Each static call hands the card to cardRoot via AnimateTo and
 * fires an animator trigger. It places focusTransform at the tile's UI position and returns a
 * Routine that ends when the matching animator state finishes. Reset fires a separate trigger on
 * the same animator.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using System.Collections;
using UnityEngine;


namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class AnimateCardOnGrid : MonoBehaviour
    {
        [SerializeField] private Transform cardRoot = default;
        [SerializeField] private Transform focusTransform = default;
        [SerializeField] private float startToEndAnimation = default;

        [Header("Play Card Anim On Grid")]
        [SerializeField] private Animator animator = default;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string playCardTrigger = default;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string showCardTrigger = default;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string resetTrigger = default;
        [SerializeField, AnimatorState] private string playCardEndState = default;
        [SerializeField, AnimatorState] private string showCardState = default;

        /// <summary>
        /// Set in Awake, so the static methods need an awakened instance; a later Awake replaces
        /// it.
        /// </summary>
        private static AnimateCardOnGrid instance;

        private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
        private ServiceReference<IGrid> grid = new ServiceReference<IGrid>();

        private void Awake()
        {
            instance = this;
        }

        public static Routine PlayCardOnGridUnit(CardVisuals visuals, Tile tile, float duration = 0.6f)
        {
            var playCardRoutine = instance.CardPlayedAnimation(visuals, tile, duration);
            return Routine.Start(playCardRoutine);
        }

        public static Routine ShowCardFromGridUnit(CardVisuals visuals, Tile tile, float duration = 0.6f)
        {
            var showCardRoutine = instance.CardShowAnimation(visuals, tile, duration);
            return Routine.Start(showCardRoutine);
        }

        public static void Reset()
        {
            instance.animator.SetTrigger(instance.resetTrigger);
        }

        private IEnumerator CardShowAnimation(CardVisuals visuals, Tile tile, float duration = 0.6f)
        {
            // Without a tile, a fixed fallback position is used instead of the grid conversion.
            Vector3 targetUIPosition = tile == null ? new Vector3(2.5f, 3, 0f) : grid.Reference.CoordinatesToUIPosition(tile.Coordinates);
            visuals.AnimateTo(duration, cardRoot);
            animator.SetTrigger(showCardTrigger);
            var playingState = animator.WaitForStateFinish(showCardState);
            // Focus jumps straight to the tile here; only the played animation places it relative
            // to the card.
            focusTransform.localPosition = targetUIPosition;

            // Yielding null checks once per frame until the animator state ends.
            while (playingState.Running)
            {
                yield return null;
            }
        }

        private IEnumerator CardPlayedAnimation(CardVisuals visuals, Tile tile, float duration = 0.6f)
        {
            // The card's world position is converted into the local space of focusTransform's
            // parent, so it can be assigned as localPosition.
            Vector3 startPosition = focusTransform.parent.InverseTransformPoint(visuals.transform.position);
            focusTransform.localPosition = startPosition;


            visuals.AnimateTo(duration, cardRoot);
            animator.SetTrigger(playCardTrigger);
            var playingState = animator.WaitForStateFinish(playCardEndState);

            Vector3 targetUIPosition = tile == null ? new Vector3(2.5f, 3, 0f) : grid.Reference.CoordinatesToUIPosition(tile.Coordinates);
            while (playingState.Running)
            {
                // Each frame, focus sits at the fraction startToEndAnimation of the way from start
                // to target. For example, 0.5 with start (0,0,0) and target (4,2,0) gives (2,1,0).
                // Neither input changes while the state runs.
                focusTransform.localPosition = Vector3.Lerp(startPosition, targetUIPosition, startToEndAnimation);

                yield return null;
            }
        }
    }
}
