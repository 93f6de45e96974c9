/*
 * Plays a damage particle when a TileObjectDamaged result passes the IsResultForMe filter.
 * OnInitialize registers the handler and filter pair, and OnReset removes the same pair, so the
 * two calls must stay matched.
 */
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Tasks {
    public sealed class PlayDamageAnimationTask : TileObjectResultTask {
        [SerializeField] private ParticleSystem damageParticle;

        private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        
        protected override void OnInitialize() {
            gameService.Reference.GameResultQueue.AddResultListener<TileObjectDamaged>(OnTileObjectDamaged, IsResultForMe);
        }

        public override void OnReset() {
            gameService.Reference.GameResultQueue.RemoveResultListener<TileObjectDamaged>(OnTileObjectDamaged, IsResultForMe);
        }

        /// <summary>
        /// Only the particle reacts to damage; with no particle assigned, the result is received
        /// and ignored.
        /// </summary>
        private void OnTileObjectDamaged(TileObjectDamaged gameResult) {
            if (damageParticle != null) {
                damageParticle.Play();
            }
        }
    }
}
