/*
 * Advances the result's AbilityIterator and spawns the main effect on the affected tile, with a
 * lifetime equal to all four waits added together. It freezes tiles controlled by other players
 * and then puts a heal effect on every affected tile. After calling onFinished it shows heal
 * popups only on tiles controlled by the result's player.
 */
using System.Collections;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class MomentsPeaceEffectListener : GenericEffectListener
    {
        [SerializeField] private float effectToFreezeTime = 1f;
        [SerializeField] private float healToPopupTime = 1f;
        [SerializeField] private float popupToFinishTime = 1f;
        [SerializeField] private float finishFreezeTime = 1f;
        
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Pelsara.Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // The iterator is advanced before any wait, so it changes as soon as the routine
            // starts.
            gameResult.AbilityIterator++;
            
            var gameController = visualsManager.Reference;

            var effectPosition = gameController.GetTileVisuals(gameResult.AffectedTile).transform.position;
            // With the defaults the lifetime is 1 + 1 + 1 + 1 = 4 s, matching the sum of this
            // routine's four waits.
            SpawnEffectAtPosition(effectPosition, VisualEffectsPoolDataItem.MomentsPeaceAffected, 0.1f, 0f, effectToFreezeTime + healToPopupTime + popupToFinishTime + finishFreezeTime);

            yield return new WaitForSeconds(effectToFreezeTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // Freeze is shown only on tiles whose TileObject has a Controller other than the
                // result's player.
                if (gameResult.AffectedTiles[i].TileObject.Controller != gameResult.Player)
                {
                    SpawnEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.FreezeEffect, 0.1f, 0f, 1f);
                }
            }
            
            yield return new WaitForSeconds(finishFreezeTime);

            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // The heal effect lasts healToPopupTime, so it ends when onFinished fires and the
                // popups appear.
                SpawnEffectAtTile(gameResult.AffectedTiles[i],
                    VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0f, healToPopupTime);
            }
            
            yield return new WaitForSeconds(healToPopupTime);

            // onFinished fires before the popups, so the caller continues while the popups and the
            // final wait run on.
            onFinished.Invoke();
            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var tile = gameResult.AffectedTiles[i];
                // AffectedTileData is read at the same index as AffectedTiles, and the amount is
                // shown only for the player's own tiles.
                int healDone = gameResult.AffectedTileData[i];

                if (tile.TileObject.Controller == gameResult.Player)
                {
                    var position = gameController.GetTileVisuals(tile).transform.position;
                    ShowIconPopup(EffectIconPoolDataItem.Heal, position, healDone);
                }
            }
            
            yield return new WaitForSeconds(popupToFinishTime);
        }
    }
}
