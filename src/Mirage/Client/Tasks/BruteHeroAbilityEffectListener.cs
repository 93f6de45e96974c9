/*
 * Plays a brute hero's ability as a volley of bolts. Each affected tile gets one bolt per share of
 * the result's GenericAmount, aimed at the tile or, when the tile holds a base, at the player
 * position for that tile. OnResultActivated finishes at once when no tiles are affected and
 * otherwise runs ShowEffect as a routine. ShowEffect fires the bolts one at a time through
 * FireBoltRoutine, ends the hero's ability loop near the last bolt, and calls onFinished only
 * after the last popup has had time to show. The bolt routines run on their own and are not
 * awaited.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BruteHeroAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float boltDuration = 1f;
        [SerializeField]
        private float timeBetweenBolts = 0.2f;
        [SerializeField]
        private float effectToPopupTime = 0.3f;
        [SerializeField]
        private float popupToFinishTime = 0.5f;
        [SerializeField]
        private float boltToAnimationEndTime = 0.3f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if(gameResult.AffectedTiles.Length == 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(
                ShowEffect(gameResult, onFinished)
                );
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The pawn is fetched once so that the same pawn starts and ends the ability loop with
            // the same index array.
            var heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;
            
            //Start the magic animation loop.
            heroPawn.StartAbilityLoop(new int[] { 2 });

            // This value divides each tile's amount into bolts below, and it is also the number
            // shown on every bolt's popup.
            int damagePerBolt = gameResult.GenericAmount;

            var fromPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;

            var positions = new List<Vector3>();
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var toPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // Tiles holding a base are aimed at GetPlayerPositionFromTile instead of the
                // tile's own position.
                if(gameResult.AffectedTiles[i].Base != null)
                {
                    toPosition = GetPlayerPositionFromTile(gameResult.AffectedTiles[i]);
                }

                // Integer division drops any remainder. For example, a tile amount of 7 with a
                // damagePerBolt of 3 gives 2 bolts, and an amount below damagePerBolt gives none.
                var bolts = gameResult.AffectedTileData[i] / damagePerBolt;

                for (int b = 0; b < bolts; b++)
                {
                    positions.Add(toPosition);
                }
            }

            // After the shuffle, equal targets can still end up next to each other, which is why
            // the firing loop checks the previous entry.
            positions.Shuffle();

            // When every tile rounds down to zero bolts, the firing loop never runs, so the
            // ability loop has to be ended here; the routine then falls through to the final wait.
            if (positions.Count == 0)
            {
                heroPawn.EndAbilityLoop(new int[] { 2 });
            }

            for (int i = 0; i < positions.Count; i++)
            {
                var toPosition = positions[i];

                // Only a target equal to the one just before it is moved. The offset is 0.1 to 0.3
                // units along a random horizontal direction.
                if(i > 0 && positions[i-1] == toPosition)
                {
                    var dir = new Vector3(UnityEngine.Random.Range(-1f,1f),0f, UnityEngine.Random.Range(-1f, 1f));

                    //Offset consecutive bolts on the same target so they don't land on the same spot.
                    toPosition = toPosition + UnityEngine.Random.Range(0.1f, 0.3f) * dir.normalized;
                }

                // The bolt routine is started but not waited on, so bolts overlap in flight and
                // are spaced only by the waits below.
                Routine.Start(FireBoltRoutine(fromPosition, toPosition, damagePerBolt));

                // With the default values, the loop ends 0.3 s after the last bolt fires and then
                // waits 1 + 0.3 - 0.3 = 1.0 s more. That adds up to 1.3 s, which is exactly when
                // the last bolt's popup appears; popupToFinishTime then follows.
                if (i == positions.Count - 1)
                {
                    yield return new WaitForSeconds(boltToAnimationEndTime);
                    heroPawn.EndAbilityLoop(new int[] { 2 });
                   
                    yield return new WaitForSeconds(boltDuration + effectToPopupTime - boltToAnimationEndTime);
                }
                else
                {
                    yield return new WaitForSeconds(timeBetweenBolts);
                }
            }

            yield return new WaitForSeconds(popupToFinishTime);

            onFinished.Invoke();
        }

        /// <summary>
        /// The bolt's travel time is set to boltDuration, so the wait below lands the impact effect
        /// as the bolt arrives. The damage popup follows effectToPopupTime later.
        /// </summary>
        private IEnumerator FireBoltRoutine(Vector3 startPosition, Vector3 endPosition, int damagePerBolt)
        {
            FireBolt(startPosition, endPosition, VisualEffectsPoolDataItem.BruteHeroBolt, 0.5f, 0.1f, 0, boltDuration, 2f, false, false, false, 1f, 0.5f);

            yield return new WaitForSeconds(boltDuration);

            //Before the popup, we should spawn the effect at the hero the bolt hit.
            SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.BruteHeroAffected, 0.1f, 0, 1f);

            yield return new WaitForSeconds(effectToPopupTime);

            ShowIconPopup(Pooling.EffectIconPoolDataItem.Damage, endPosition, damagePerBolt, 0);
        }
    }
}
