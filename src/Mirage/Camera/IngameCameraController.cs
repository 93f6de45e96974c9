/*
 * Triggers in-game camera animations on the animator: a start animation when a game initializes, a
 * win or lose animation when the game-ended result arrives, and a reset when the game terminates.
 * On start it also sets a field-of-view bool for tall screens by comparing the aspect ratio with a
 * threshold. It subscribes to the game service on Start, unsubscribes on destroy, and calls the
 * initialize handler once itself.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class IngameCameraController : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string loseAnimationTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string winAnimationTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string startAnimationTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string resetAnimationTrigger;

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)]
        private string fovBool;

        /// <summary>
        /// A width-to-height ratio below this sets the FOV bool: 1080x2400 gives 0.45 (true) and
        /// 1080x1920 gives 0.5625 (false).
        /// </summary>
        [SerializeField]
        private float fovThreshold = 0.47f;

        private ServiceReference<IGameService> gameService;


        public void Start()
        {            
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
            // Manually call incase we're loaded when game has already started
            OnGameInitialized();
        }

        public void OnDestroy()
        {
            gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
        }

        private void OnGameInitialized()
        {
            // Each initialization adds a GameEnded listener to the current game's result queue.
            gameService.Reference.GameResultQueue.AddResultListener<GameEnded>(OnGameEndedResult);

            // The parameters are set inside the callback handed to OnInitialisation, not
            // immediately.
            animator.OnInitialisation(() =>
                                                {
                                                    animator.SetBool(fovBool, UnityEngine.Screen.width / (float) UnityEngine.Screen.height < fovThreshold);
                                                    animator.SetTrigger(startAnimationTrigger);
                                                });
        }

        private void OnGameTerminated()
        {
            // Fired when the game service reports termination, whatever the result.
            animator.SetTrigger(resetAnimationTrigger);
        }

        protected void OnGameEndedResult(GameEnded gameResult)
        {
            // Only a local player win plays the win animation, and every other result plays the lose
            // animation.
            bool player1win = gameResult.WinningPlayer.GetPlayerType() == PlayerType.LocalPlayer;

            if(player1win)
                animator.SetTrigger(winAnimationTrigger);
            else
                animator.SetTrigger(loseAnimationTrigger);
        }
    }
}
