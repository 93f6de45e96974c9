/*
 * Plays a blessing on each affected tile in parallel, using promises instead of a single
 * coroutine. Each tile gets a pooled heal icon and a blessing effect. The icon shows its value and
 * is despawned once that tile's effect routine ends. OnResultActivated skips everything when there
 * are no tiles or the amounts sum to zero. Otherwise it calls onFinished when every tile's chain
 * has completed.
 */
using System.Collections;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using Pelsara;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BlessingOfLifeEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            int total = 0;
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                total += gameResult.AffectedTileData[i];
            }

            // A result with tiles but all-zero amounts, such as data {0, 0}, gives total 0 and
            // finishes at once.
            if (gameResult.AffectedTiles.Length == 0 || total == 0)
            {
                onFinished();
                return;
            }

            ShowEffect(gameResult).Done(onFinished);
        }

        private IPromise ShowEffect(GenericAbilityEffectResult gameResult)
        {
            List<IPromise> promises = new List<IPromise>();
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 pos = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // Base tiles use the position given for the acting player's base.
                if (gameResult.AffectedTiles[i].Base != null)
                {
                    pos = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                }

                int damage = gameResult.AffectedTileData[i];
                // The icon spawns immediately but shows its value only after the effect routine.
                EffectIcon healIcon = SimplePool.SpawnType<EffectIconPoolDataItem>(EffectIconPoolDataItem.Heal, pos)
                    .GetComponent<EffectIcon>();

                // Each tile's chain runs in order: effect routine, then ShowValue, then Despawn.
                promises.Add(Promise.Routine(ShowAffected(pos))
                    .Then(() => healIcon.ShowValue(damage)).Then(() => healIcon.Despawn()));
            }

            // All resolves once every tile's chain has; the guard above keeps the list from being
            // empty.
            return Promise.All(promises);
        }

        private IEnumerator ShowAffected(Vector3 startPosition)
        {
            // The effect spawns 0.1 units above the given position. Yielding the Routine holds
            // this coroutine until TriggerStartEffectRoutine(0f, 1.2f) ends.
            Routine routine = Routine.Start(SimplePool
                .SpawnType<VisualEffectsPoolDataItem>(VisualEffectsPoolDataItem.BlessingOfLife,
                    startPosition + Vector3.up * 0.1f).GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0f, 1.2f));
            yield return routine;
        }
    }
}
