/*
 * Plays a fortification effect, then walks the board. For each building controlled by the acting
 * player's type, it plays a building effect and starts a link routine, pausing between buildings.
 * Each link routine draws chains from its building to nearby affected tiles and later plays heal
 * effects on them. linkedTiles is shared by these routines, so a tile linked by an earlier
 * building is not linked again. After the board walk, heal popups appear on every affected tile,
 * and onFinished is called after finishTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BrewOfFortificationEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float delayBetweenBuildings = 0.5f;

        /// <summary>
        /// World position of the main effect, set in the inspector rather than taken from a tile.
        /// </summary>
        [SerializeField]
        private Vector3 effectPosition;

        [SerializeField]
        private float buildingEffectTime;

        [SerializeField]
        private float mainEffectTime;

        [SerializeField]
        private float finishTime;

        /// <summary>
        /// Shared by every ShowLink started during one ShowEffect run.
        /// </summary>
        private List<Tile> linkedTiles = new List<Tile>();

        [SerializeField]
        private float chainsDuration = 0.5f;

        [SerializeField]
        private float chainsToHeal = 0.3f;

        [SerializeField]
        private float healToPopupTime;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            SpawnEffectAtPosition(effectPosition, VisualEffectsPoolDataItem.BrewOfFortification, 0.1f, 0, mainEffectTime);
            // The same mainEffectTime is passed to the spawn and used as the wait before buildings
            // are processed.
            yield return new WaitForSeconds(mainEffectTime);

            GameBoard board = gameService.Reference.GameBoard;
            // Reset on each activation, so links from an earlier result do not block this one.
            linkedTiles = new List<Tile>();
            int effectCount = 0;
            for (var i = 0; i < board.Count; i++)
            {
                Tile tile = gameService.Reference.GameBoard[i];
                // Skips tiles with no object, objects whose controller has a different player
                // type, and tiles without a building.
                if (tile.TileObject == null
                    || gameResult.Player.GetPlayerType() != tile.TileObject.Controller.GetPlayerType()
                    || tile.Building == null)
                    continue;

                SpawnEffectAtTile(tile, VisualEffectsPoolDataItem.BrewOfFortAffected, 0.1f, 0 * effectCount,
                    buildingEffectTime);
                effectCount++;
                // Not yielded: ShowLink runs alongside the board walk.
                Routine.Start(ShowLink(tile, gameResult));
                // Buildings are staggered by delayBetweenBuildings (0.5 s by default), so three
                // buildings add 1.5 s before the popups.
                yield return new WaitForSeconds(delayBetweenBuildings);
            }

            yield return new WaitForSeconds(healToPopupTime);

            // Popups cover every affected tile, whether or not any building linked to it.
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 pos = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                ShowIconPopup(EffectIconPoolDataItem.Heal, pos, gameResult.AffectedTileData[i]);
            }

            yield return new WaitForSeconds(finishTime);

            onFinished();
        }

        private IEnumerator ShowLink(Tile buildingTile, GenericAbilityEffectResult gameResult)
        {
            IntVector2 buildingCoords = buildingTile.Coordinates;
            Vector3 startPosition = visualsManager.Reference.GetTileVisuals(buildingTile).transform.position;
            // Slots this routine does not link keep the default Vector3.zero.
            Vector3[] targetPositions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < targetPositions.Length; i++)
            {
                IntVector2 coords = gameResult.AffectedTiles[i].Coordinates;
                // The test accepts tiles within one step on both axes. For a building at (3,3),
                // (4,2) qualifies and (5,3) does not.
                if (Math.Abs(coords.x - buildingCoords.x) < 2 && Math.Abs(coords.y - buildingCoords.y) < 2 &&
                    !linkedTiles.Contains(gameResult.AffectedTiles[i]))
                {
                    // Claiming the tile here stops buildings processed later, whose ShowLink
                    // starts afterwards, from chaining to it again.
                    linkedTiles.Add(gameResult.AffectedTiles[i]);
                    targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                    SpawnChains(startPosition, targetPositions[i], VisualEffectsPoolDataItem.ConstructBuildingChain,
                        0.2f, 0.2f, 0f, chainsDuration);
                }
            }

            // Heal effects come chainsToHeal after the chains (0.3 s by default).
            yield return new WaitForSeconds(chainsToHeal);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 dist = targetPositions[i] - startPosition;
                // Heal effects play only where the stored target lies within 1.5 units of the
                // building's position. Unlinked slots hold Vector3.zero and are compared the same
                // way.
                if (dist.magnitude > 1.5f)
                    continue;

                SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0);
            }
        }
    }
}
