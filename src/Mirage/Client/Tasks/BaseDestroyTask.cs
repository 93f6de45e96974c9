/*
 * Plays the destruction of a base when a GameEnded result arrives and the base's controller is not
 * the winner. OnInitialize registers the GameEnded listener filtered by IsResultForBase, and
 * OnReset removes it, so the two calls are paired. The listener runs DestroyAnimationEnumerator as
 * a Routine and attaches the result's onFinished to that routine's finish event. The result
 * therefore completes only after the whole sequence: gates activated, collapse with two
 * overlapping camera shakes and an optional sound, then gates deactivated.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.StateMachine.Game;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BaseDestroyTask : TileObjectResultTask
    {
        [SerializeField]
        private float smallShakeStrength = 0.3f;

        [SerializeField]
        private float smallShakeDuration = 1f;

        [SerializeField]
        private int smallShakeVibrato = 30;

        [SerializeField]
        private float bigShakeStartTime = 0.2f;

        [SerializeField]
        private float bigShakeStrength = 0.3f;

        [SerializeField]
        private float bigShakeDuration = 1f;

        [SerializeField]
        private int bigShakeVibrato = 45;

        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGameService> gameService;
        private ServiceReference<GameStateMachine> gameStateMachine;
        private ServiceReference<IAudioService> audioManager;
        private ServiceReference<CameraEffects> cameraEffects;

        [SerializeField]
        private AudioContext audioContext;

        protected override void OnInitialize()
        {
            gameService.Reference.GameResultQueue.AddResultListener<GameEnded>(
                OnTileObjectDestroyed,
                IsResultForBase);
        }

        public override void OnReset()
        {
            gameService.Reference.GameResultQueue.RemoveResultListener<GameEnded>(OnTileObjectDestroyed);
        }

        private void OnTileObjectDestroyed(GameEnded gameResult, System.Action onFinished)
        {
            // The result stays open until the routine ends, because onFinished is attached to
            // OnFinishedEvent rather than called here.
            var routine = Routine.Start(DestroyAnimationEnumerator());
            routine.OnFinishedEvent += onFinished;
        }

        private IEnumerator DestroyAnimationEnumerator()
        {
            // Assumes a BaseVisuals component on this same GameObject.
            BaseVisuals baseVisuals = GetComponent<BaseVisuals>();
            baseVisuals.ActivateAllGates();
            // One-second pause between activating the gates and starting the collapse.
            yield return new WaitForSeconds(1f);

            baseVisuals.DestroyAnimation();
            // The small shake starts at once.
            cameraEffects.Reference.Shake(smallShakeDuration, Vector3.one * smallShakeStrength, smallShakeVibrato);
            
            // The big shake is scheduled bigShakeStartTime later (0.2 s by default) without
            // yielding, so the two shakes overlap.
            Routine.WaitForSeconds(bigShakeStartTime,
                () => cameraEffects.Reference.Shake(bigShakeDuration, Vector3.one * bigShakeStrength, bigShakeVibrato, 40, false, true));

            // Sound plays only when a clip is assigned.
            if (audioContext.Clip != null)
            {
                audioManager.Reference.PlaySound(audioContext, 0);
            }
            // Fixed waits total 1 + 2 + 2.5 = 5.5 s, and onFinished fires when this enumerator
            // ends.
            yield return new WaitForSeconds(2f);

            baseVisuals.DeactivateAllGates();
            yield return new WaitForSeconds(2.5f);
        }

        protected bool IsResultForBase(GameEnded gameResult)
        {
            // Only bases not controlled by the winning player react.
            return gameResult.WinningPlayer != tileObject.Controller;
        }
    }
}
