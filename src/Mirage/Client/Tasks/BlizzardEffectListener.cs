/*
 * Plays a blizzard effect, then damage popups on each affected tile, and calls onFinished after a
 * short pause.
 */
using System.Collections;
using UnityEngine;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BlizzardEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float effectToPopupTime = 0.5f;

        [SerializeField]
        private float popupToFinishTime = 0.2f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // Spawned at the world origin. Popups follow effectToPopupTime later, 0.5 s by
            // default.
            SpawnEffectAtPosition(Vector3.zero, VisualEffectsPoolDataItem.BlizzardEffect, 0f, 0, 5f);
            yield return new WaitForSeconds(effectToPopupTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 pos = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                // Popups use each tile's own position, even for base tiles, with amounts read by
                // index from AffectedTileData.
                ShowIconPopup(EffectIconPoolDataItem.Damage, pos, gameResult.AffectedTileData[i]);
            }

            // This pause runs even when no tiles were hit. With defaults, the total is 0.5 + 0.2 =
            // 0.7 s.
            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();
        }
    }
}
