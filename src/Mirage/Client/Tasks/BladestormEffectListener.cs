/*
 * Shows a blade storm effect, then a damage popup over each affected tile, and reports completion
 * through onFinished.
 */
using System.Collections;
using UnityEngine;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BladestormEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float effectToPopupTime = 1f;

        [SerializeField]
        private float popupToFinishTime = 0.1f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // The effect spawns at the world origin rather than on a tile. Popups follow
            // effectToPopupTime later, 1 s by default.
            SpawnEffectAtPosition(Vector3.zero, VisualEffectsPoolDataItem.BladeStorm, 0.1f, 0);
            yield return new WaitForSeconds(effectToPopupTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Tile tile = gameResult.AffectedTiles[i];
                Vector3 pos = visualsManager.Reference.GetTileVisuals(tile).transform.position;

                // A tile holding a base shows its popup at GetEnemyBasePosition for the base
                // controller's player type, not at the tile's own position.
                if (tile.Base != null)
                {
                    pos = abilityEffectsService.Reference.GetEnemyBasePosition(tile.Base.Controller.GetPlayerType());
                }

                // AffectedTileData is read by the same index, so it must be at least as long as
                // AffectedTiles.
                ShowIconPopup(EffectIconPoolDataItem.Damage, pos, gameResult.AffectedTileData[i]);
            }

            // With nothing hit, the trailing wait is skipped and the sequence finishes right after
            // the effect delay.
            if (gameResult.AffectedTiles.Length > 0)
                yield return new WaitForSeconds(popupToFinishTime);

            onFinished();
        }
    }
}
