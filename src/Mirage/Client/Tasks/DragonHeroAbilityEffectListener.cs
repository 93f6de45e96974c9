/*
 * Plays a dragon hero's ability, in which the hero's pawn dies and sends one bolt to every
 * affected tile at once. After the hero animation is triggered, a timed callback kills the pawn
 * after animationToDeathTime. Separately, after animationToEffectTime, ShowEffect starts a routine
 * per tile from 0.8 units above the source tile. Each tile's entry in AffectedTileData picks the
 * branch: zero gives a spawn bolt, a nonzero amount on a tile of the same player gives a heal with
 * popup, and any other tile gives damage with popup. onFinished waits for every per-tile routine,
 * so the slowest branch sets the total length.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class DragonHeroAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float animationToDeathTime = 0.3f;
        [SerializeField]
        private float animationToEffectTime = 0.3f;
        [SerializeField]
        private float boltSpeed = 1f;
        [SerializeField]
        private float boltMinDuration = 0.5f;
        [SerializeField]
        private float boltStartHeight = 1f;
        [SerializeField]
        private float boltCurveHeight = 1f;
        [SerializeField]
        private float spawnEffectToFinishTime = 0.1f;
        [SerializeField]
        private float healEffectToPopupTime = 1f;
        [SerializeField]
        private float healPopupToFinishTime = 0.5f;
        [SerializeField]
        private float damageEffectToPopupTime = 0.5f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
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
            TriggerHeroAbilityAnimation(gameResult.Source as Hero);

            //After the animation finishes kill the pawn itself.
            Routine.WaitForSeconds(animationToDeathTime, () =>
            {
                var heroVisuals = visualsManager.Reference.GetHeroVisuals(gameResult.Source as Hero);
                if (heroVisuals.SpawnedPawn != null)
                {
                    heroVisuals.SpawnedPawn.KillPawn();
                }
            });

            // The start point comes from the source tile's visuals, not from the pawn, so it stays
            // valid after the pawn is killed.
            var startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;

            yield return new WaitForSeconds(animationToEffectTime);

            // One slot per affected tile, and every slot is filled by one of the branches below,
            // so WaitForRoutines covers all of them.
            Routine[] routines = new Routine[gameResult.AffectedTiles.Length];

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var endPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                var amount = gameResult.AffectedTileData[i];

                // A zero amount means nothing is healed or damaged. The spawn branch shows no
                // popup and lingers only spawnEffectToFinishTime.
                if(amount == 0)
                {
                    routines[i] = Routine.Start(
                        ShowSpawnEffect(startPosition + Vector3.up * 0.8f, endPosition)
                        );
                }
                else
                {
                    // IsPlayerTheSame compares the dragon with the target tile to choose between
                    // heal and damage.
                    if(IsPlayerTheSame(gameResult.Source as TileObject, gameResult.AffectedTiles[i]))
                    {
                        routines[i] = Routine.Start(
                            ShowHealEffect(startPosition + Vector3.up * 0.8f, endPosition, amount)
                            );
                    }
                    else
                    {
                        routines[i] = Routine.Start(
                            ShowDamageEffect(startPosition + Vector3.up * 0.8f, endPosition, amount)
                            );
                    }
                }
            }

            yield return new WaitForRoutines(routines);

            onFinished.Invoke();
        }

        /// <summary>
        /// Yielding the routine returned by FireBolt holds the impact effect until the bolt
        /// arrives. The bolt's duration is driven by boltSpeed and boltMinDuration. This branch
        /// ends right at the popup, 0.5 s after impact by default.
        /// </summary>
        private IEnumerator ShowDamageEffect(Vector3 startPosition, Vector3 targetPosition, int amount)
        {
            var throwRoutine = FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.DragonHeroDamageBolt, boltStartHeight, 0.1f, 0, 1, boltCurveHeight, false, false, true, boltSpeed, boltMinDuration);

            yield return throwRoutine;

            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.DragonHeroDamageAffected, 0.1f, 0, 1f);

            yield return new WaitForSeconds(damageEffectToPopupTime);

            ShowIconPopup(Pooling.EffectIconPoolDataItem.Damage, targetPosition, amount, 0);
        }

        /// <summary>
        /// Unlike the damage branch, this one waits healPopupToFinishTime after the popup. With the
        /// defaults it ends 1 + 0.5 = 1.5 s after impact.
        /// </summary>
        private IEnumerator ShowHealEffect(Vector3 startPosition, Vector3 targetPosition, int amount)
        {
            var throwRoutine = FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.DragonHeroHealBolt, boltStartHeight, 0.1f, 0, 1, boltCurveHeight, false, false, true, boltSpeed, boltMinDuration);

            yield return throwRoutine;

            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.DragonHeroHealEffect, 0.1f, 0, 1f);

            yield return new WaitForSeconds(healEffectToPopupTime);

            ShowIconPopup(Pooling.EffectIconPoolDataItem.Heal, targetPosition, amount, 0);

            yield return new WaitForSeconds(healPopupToFinishTime);
        }

        /// <summary>
        /// This branch shows no popup and ends spawnEffectToFinishTime, 0.1 s by default, after the
        /// impact effect.
        /// </summary>
        private IEnumerator ShowSpawnEffect(Vector3 startPosition, Vector3 targetPosition)
        {
            var throwRoutine = FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.DragonHeroSpawnBolt, boltStartHeight, 0.1f, 0, 1f, boltCurveHeight, false, false, true, boltSpeed, boltMinDuration);

            yield return throwRoutine;

            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.DragonHeroSpawnEffect, 0.1f, 0, 1f);

            yield return new WaitForSeconds(spawnEffectToFinishTime);
        }
    }
}
