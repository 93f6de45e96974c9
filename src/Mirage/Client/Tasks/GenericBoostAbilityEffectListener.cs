/*
 * Plays a boost sequence for an ability result. It first sums the per-tile amounts and calls
 * onFinished right away when there are no affected tiles, no source tile, or a zero total.
 * Otherwise a coroutine spawns an area effect and then an affected effect on the source tile. It
 * then shows a heal icon over the result's AffectedTile and invokes onFinished after the last
 * wait.
 */
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericBoostAbilityEffectListener : GenericEffectListener
    {
        private ServiceReference<IGrid> grid;
        [SerializeField] private float areaToEffectTime = 0.8f;
        [SerializeField] private float effectToPopupTime = 0.3f;
        [SerializeField] private float popUpToFinishTime = 0.2f;

        public override bool ShowTrigger => true;
        

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // The sum walks AffectedTiles.Length entries of AffectedTileData, so AffectedTileData
            // needs at least that many entries. Mixed values can cancel out: {2, -2} sums to 0 and
            // skips the visuals entirely.
            int totalEffect = 0;
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                totalEffect += gameResult.AffectedTileData[i];
            }

            if (gameResult.AffectedTiles.Length == 0 || gameResult.SourceTile == null || totalEffect == 0)
            {
                onFinished.Invoke();
                return;
            }

            // The sequence runs as a separate routine, so this method returns at once and
            // onFinished fires only when ShowEffect reaches its end.
            Pelsara.Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.ReverseHealArea, 0.1f, 0f, 1f);

            yield return new WaitForSeconds(areaToEffectTime);

            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0f, 1f);
            yield return new WaitForSeconds(effectToPopupTime);

            // The popup is placed over the affected tile rather than the source tile, and it shows
            // AffectedTileDataAmount rather than the sum computed above.
            Vector3 popupPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            ShowIconPopup(EffectIconPoolDataItem.Heal, popupPosition, gameResult.AffectedTileDataAmount);

            yield return new WaitForSeconds(popUpToFinishTime);

            onFinished.Invoke();
        }
    }
}
