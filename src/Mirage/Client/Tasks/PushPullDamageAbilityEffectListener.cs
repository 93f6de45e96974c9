/*
 * Animates a result that may combine a push, pull or move with damage. It maps each moved tile to
 * its destination, starts a push graphic for each pair that lasts in proportion to the distance,
 * waits for the longest move, then shows a hit effect and a damage popup on each damaged tile
 * before calling onFinished. A result whose four effect data hold no affected tiles finishes at
 * once without starting a routine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Time;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class PushPullDamageAbilityEffectListener : GenericEffectListener
    {
        /// <summary>
        /// Seconds of push animation per tile moved.
        /// </summary>
        [SerializeField] private float pushEffectDuration = 1f;
        /// <summary>
        /// Extra seconds added to the wait after pushes, before the damage phase.
        /// </summary>
        [SerializeField] private float pushToEffectTime;
        [SerializeField] private float effectToPopupTime = 0.3f;
        [SerializeField] private float popupToFinishTime = 0.2f;
        [SerializeField] private AudioGroup audioGroup;

        public override bool ShowTrigger => true;
		
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            IAbilityEffectData pushEffectData = gameResult[AbilityEffectType.Push];
            IAbilityEffectData pullEffectData = gameResult[AbilityEffectType.Pull];
            IAbilityEffectData moveEffectData = gameResult[AbilityEffectType.Move];
            IAbilityEffectData damageEffectData = gameResult[AbilityEffectType.Damage];

            if ((pushEffectData == null || pushEffectData.AffectedTiles.IsEmpty()) &&
                (pullEffectData == null || pullEffectData.AffectedTiles.IsEmpty()) &&
                (moveEffectData == null || moveEffectData.AffectedTiles.IsEmpty()) &&
                (damageEffectData == null || damageEffectData.AffectedTiles.IsEmpty()))
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            IAbilityEffectData damageEffectData = gameResult[AbilityEffectType.Damage];
            // Takes the first present of push, pull and move; if all three are null, effectData is
            // null and no tile moves.
            IAbilityEffectData effectData = new []{ gameResult[AbilityEffectType.Push], gameResult[AbilityEffectType.Pull], gameResult[AbilityEffectType.Move] }.FirstOrDefault(d => d != null);
            Dictionary<Tile, Tile> tilePairs = new Dictionary<Tile, Tile>();

            switch (effectData?.EffectType)
            {
                case AbilityEffectType.Move:
                    // Move data lists tiles in pairs, an origin followed by its destination: [A,
                    // B, C, D] maps A to B and C to D.
                    for (int i = 0; i < effectData.AffectedTiles.Count; i += 2)
                    {
                        Tile oldTile = effectData.AffectedTiles[i];
                        Tile newTile = effectData.AffectedTiles[i + 1];
                        tilePairs[oldTile] = newTile;
                    }

                    break;
                case AbilityEffectType.Push:
                case AbilityEffectType.Pull:
                    // The simulated set of empty tiles; each simulated push updates it, so a later
                    // object cannot land where an earlier one went.
                    List<Tile> tiles = ClientModel<Tile>.GetAll().Where(t => t.TileObject == null).ToList();

                    for (int i = 0; i < effectData.AffectedTiles.Count; i++)
                    {
                        Tile affectedTile = effectData.AffectedTiles[i];
                        IntVector2 pushDirection;

                        // On-play pushes follow the player's direction; other triggers push away
                        // from the first source tile, and a pull reverses the direction.
                        if (gameResult.AbilityTriggerType == AbilityTriggerType.OnPlay)
                        {
                            pushDirection = gameResult.Player.Direction;
                        }
                        else
                            pushDirection = (affectedTile.Coordinates - effectData.FirstSourceTile.Coordinates).Normalized;

                        if (effectData.EffectType == AbilityEffectType.Pull)
                            pushDirection *= -1;

                        Tile oldTile = affectedTile;
                        Tile newTile = oldTile;

                        // Steps one tile at a time while the next tile is empty, freeing the old
                        // tile and taking the new one in the simulation. Pushing along (1,0) from
                        // (2,2), with (3,2) and (4,2) empty and (5,2) taken, ends at (4,2).
                        do
                        {
                            IntVector2 newCoordinates = oldTile.Coordinates + pushDirection;
                            newTile = tiles.FirstOrDefault(t => t.Coordinates == newCoordinates);
                            if (newTile != null)
                            {
                                tiles.Add(oldTile);
                                tiles.Remove(newTile);
                                oldTile = newTile;
                            }
                        } while (newTile != null);

                        // An object that could not move gets no pair and no animation.
                        if (oldTile != affectedTile)
                        {
                            tilePairs[affectedTile] = oldTile;
                        }
                    }

                    break;
            }

            int maxDistance = 0;
            List<Routine> routines = new List<Routine>();

            foreach (Tile oldTile in tilePairs.Keys)
            {
                Tile newTile = tilePairs[oldTile];
                // Manhattan distance: a move from (1,1) to (1,4) is 3, so its push graphic runs
                // for 3 × pushEffectDuration.
                int distance = Math.Abs(newTile.Coordinates.y - oldTile.Coordinates.y) +
                               Math.Abs(newTile.Coordinates.x - oldTile.Coordinates.x);
                maxDistance = maxDistance < distance ? distance : maxDistance;

                routines.Add(PushEffect(oldTile, newTile, VisualEffectsPoolDataItem.PushGraphics, pushEffectDuration * distance, pushEffectDuration * distance));
            }

            if (routines.Count > 0)
            {
                if (audioGroup != null)
                {
                    audioGroup.PlayRandom();
                }

                // Waits pushToEffectTime plus one pushEffectDuration for each tile of the longest
                // move beyond the first: a longest move of 3 with a duration of 1 and a
                // pushToEffectTime of 0 waits 2 seconds. This wait is skipped when nothing moved.
                yield return new WaitForSeconds(pushToEffectTime + (pushEffectDuration * (maxDistance - 1)));
            }

            yield return new WaitForSeconds(effectToPopupTime);

            // Without damage data, the sequence ends after the popup delay.
            if (damageEffectData == null)
            {
                onFinished();
                yield break;
            }

            for (int i = 0; i < damageEffectData.AffectedTiles.Count; i++)
            {
                Tile affectedTile = damageEffectData.AffectedTiles[i];
                TileObject tileObject = affectedTile.TileObject;

                // Stays at the origin when the tile holds neither a unit nor a hero.
                Vector3 spawnedPosition = new Vector3();

                if (tileObject is Unit)
                {
                    spawnedPosition = visualsManager.Reference.GetUnitVisuals(tileObject as Unit).WorldPosition;
                }

                if (tileObject is Hero)
                {
                    spawnedPosition = visualsManager.Reference.GetHeroVisuals(tileObject as Hero).WorldPosition;
                }

                SpawnEffectAtPosition(spawnedPosition, VisualEffectsPoolDataItem.PushDamageHit);
                // GetAmount takes the same index as AffectedTiles, so each popup shows that tile's
                // damage.
                ShowIconPopup(EffectIconPoolDataItem.Damage, spawnedPosition, damageEffectData.GetAmount(i));
            }

            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();
        }

        private Routine SpawnOutofBoundsEffect(Vector3 position, Vector3 lookAtPosition)
        {
            PoolMember item = SimplePool.SpawnType<VisualEffectsPoolDataItem>(VisualEffectsPoolDataItem.PushGraphics, position + Vector3.up * 0.1f);
            item.transform.LookAt(new Vector3(lookAtPosition.x, item.transform.position.y, lookAtPosition.z));
            item.transform.position = lookAtPosition;

            return Routine.Start(item.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0, pushEffectDuration));
        }
    }
}
