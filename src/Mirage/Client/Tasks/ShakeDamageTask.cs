/*
 * Shakes the camera whenever a TileObjectDamaged result targets this task's tile object, and
 * completes the result 0.3 seconds later. The listener is added in OnInitialize and removed with
 * the same handler and filter in OnReset.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Results;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public sealed class ShakeDamageTask : TileObjectResultTask
    {
        [SerializeField]
        private float shakeAmount;

        [SerializeField]
        private float shakeDuration;

        private ServiceReference<IGameService> gameService;
        private ServiceReference<CameraEffects> cameraEffects;

        protected override void OnInitialize()
        {
            gameService.Reference.GameResultQueue.AddResultListener<TileObjectDamaged>(
                OnTileObjectDamaged,
                IsResultForMe);
        }

        public override void OnReset()
        {
            gameService.Reference.GameResultQueue.RemoveResultListener<TileObjectDamaged>(
                OnTileObjectDamaged,
                IsResultForMe);
        }

        private void OnTileObjectDamaged(TileObjectDamaged gameResult, System.Action finishResult)
        {
            // Only shakeDuration and shakeAmount are set in the inspector; the other arguments are
            // fixed.
            cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount, 15, 40, false, true);
            // finishResult runs after a fixed 0.3 s whatever shakeDuration is, so later results
            // can proceed while a longer shake continues.
            Routine.WaitForSeconds(this, 0.3f, finishResult);
        }
    }
}
