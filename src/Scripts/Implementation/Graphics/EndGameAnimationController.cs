/*
 * Plays the end-of-match animation: the winning side's units and heroes charge the opposing base
 * and die there, while the losing side's units, heroes and buildings are removed one after
 * another. OnGameSceneStart must run first, because it subscribes to game initialization.
 * OnGameInitialized then caches the Z positions of both bases and registers the game-ended
 * listener. OnGameEnded walks every board tile and sends each piece to a win or lose routine.
 * Those routines use the cached base Z values to find attack targets and to stagger delays by
 * distance, so pieces act in a wave rather than all at once.
 */
namespace Scripts.Implementation.Graphics
{
    using DG.Tweening;
    using Pelsara.Framework.Core.ServiceLocator;
    using Pelsara.Mirage.Client;
    using Pelsara.Mirage.Client.Results;
    using Pelsara.Mirage.Configs.Players;
    using Pelsara.Mirage.Graphics;
    using Pelsara.Mirage.Graphics.AbilityGraphics;
    using Pelsara.Mirage.SceneManagement;
    using Pelsara.Framework.Routines;
    using UnityEngine;

    public class EndGameAnimationController : MonoBehaviour, IOnGameSceneStart
    {
        /// <summary>
        /// Z positions of the local player's own base (bottom) and the enemy base (top), both
        /// overwritten in OnGameInitialized. The 5.0 starting value only matters if the game ends
        /// before initialization.
        /// </summary>
        private float bottomBaseZLocation;
        private float topBaseZLocation = 5.0f;

        private ServiceReference<IGameService> gameService;
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IAbilityEffectsService> effectsService;

        public void OnGameSceneStart()
        {
            // Only subscribes here; the board and bases are queried later, once the game reports
            // it is initialized.
            this.gameService.Reference.OnGameInitializedEvent += this.OnGameInitialized;
        }

        private void OnGameInitialized()
        {
            this.gameService.Reference.GameResultQueue.AddResultListener<GameEnded>(this.OnGameEnded);
            // Both values are taken from the local player's view, so bottom and top are fixed for
            // the whole match whichever side wins.
            this.bottomBaseZLocation = this.effectsService.Reference.GetPlayerBasePosition(PlayerType.LocalPlayer).z;
            this.topBaseZLocation = this.effectsService.Reference.GetEnemyBasePosition(PlayerType.LocalPlayer).z;
        }

        private void OnGameEnded(GameEnded gameResult)
        {
            PlayerType winningPlayer = gameResult.WinningPlayer.GetPlayerType();

            // If the winner's enemy base sits at the top Z, the winner attacks toward +Z and
            // direction is 1; otherwise it is -1. For example, when the local player wins, its
            // enemy base equals topBaseZLocation, so direction is 1. Losing pieces reuse this
            // value, so their delays count from the base being attacked.
            int direction = (this.effectsService.Reference.GetEnemyBasePosition(winningPlayer).z == this.topBaseZLocation) ? 1 : -1;

            GameBoard board = this.gameService.Reference.GameBoard;

            for (int i = 0; i < board.Count; i++)
            {
                Pelsara.Mirage.Client.Board.Tile tile = this.gameService.Reference.GameBoard[i];
                // Empty tiles carry no controller and have nothing to animate.
                if (tile.TileObject == null)
                {
                    continue;
                }

                bool winningTile = (winningPlayer == tile.TileObject.Controller.GetPlayerType());

                if (tile.Unit != null)
                {
                    UnitVisuals unitVisuals = this.visualsManager.Reference.GetUnitVisuals(tile.Unit);

                    if (winningTile)
                    {
                        // Winning units and heroes with a friendly building anywhere ahead in
                        // their column stay put instead of charging.
                        if (!FriendlyBuildingInFront(tile, board))
                        {
                            this.UnitVisualsWin(unitVisuals, direction);
                        }
                    }
                    else
                    {
                        this.UnitVisualsLose(unitVisuals, direction);
                    }
                }
                else if (tile.Hero != null)
                {
                    HeroVisuals heroVisuals = this.visualsManager.Reference.GetHeroVisuals(tile.Hero);

                    if (winningTile)
                    {
                        if (!FriendlyBuildingInFront(tile, board))
                        {
                            this.HeroVisualsWin(heroVisuals, direction);
                        }
                    }
                    else
                    {
                        this.HeroVisualsLose(heroVisuals, direction);
                    }
                }
                else if (tile.Building != null)
                {
                    BuildingVisuals buildingVisuals = this.visualsManager.Reference.GetBuildingVisuals(tile.Building);

                    // Winning buildings are left as they are; only losing buildings are destroyed.
                    if (!winningTile)
                    {
                        this.BuildingVisualsLose(buildingVisuals, direction);
                    }
                }
            }
        }

        private static bool FriendlyBuildingInFront(Pelsara.Mirage.Client.Board.Tile tile, GameBoard board)
        {
            bool hasFrontBuilding = false;

            Pelsara.Mirage.Client.Board.Tile tileCheck = tile;

            while (tileCheck != null)
            {
                // Steps one tile at a time along the owner's Direction until GetTile returns null
                // at the board edge, checking every building passed for the same owner.
                tileCheck = board.GetTile(tileCheck.Coordinates + tile.TileObject.Controller.Direction);

                if (tileCheck == null || tileCheck.Building == null)
                {
                    continue;
                }

                if (tileCheck.TileObject.Controller.GetPlayerType() == tile.TileObject.Controller.GetPlayerType())
                {
                    hasFrontBuilding = true;
                }
            }

            return hasFrontBuilding;
        }

        private void UnitVisualsWin(UnitVisuals unitVisuals, int direction)
        {
            // Takes up to 9 pawns out of the squad, passing the attack direction as a Z vector, so
            // each one can be animated on its own.
            Pawn[] pawns = unitVisuals.Squad.TakePawns(9, new Vector3(0f, 0f, direction));
            
            // The strength display is cleared and the ability trigger fired as soon as the charge
            // starts, not when it ends.
            unitVisuals.StrengthIndicator.Instance.SetStrengthValue(0);
            unitVisuals.TriggerAbilityTrigger(null);

            for (int i = 0; i < pawns.Length; i++)
            {
                Vector3 attackLocation = this.GetAttackLocation(unitVisuals.WorldPosition, direction);

                Routine.Start(this.PawnAttackEnumerator(pawns[i], attackLocation));
            }
        }

        private Vector3 GetAttackLocation(Vector3 worldPosition, int direction)
        {
            worldPosition.z = (direction > 0) ? this.topBaseZLocation : this.bottomBaseZLocation;
            // Stops one unit short of the target base, on the attacker's side. Example: direction
            // 1 with top Z 5 gives an attack Z of 4.
            worldPosition.z -= direction;

            return worldPosition;
        }

        private System.Collections.IEnumerator PawnAttackEnumerator(Pawn pawn, Vector3 attackLocation)
        {
            float waitTime = this.GetAttackWaitTime(pawn.transform.position, attackLocation);

            yield return new WaitForSeconds(waitTime);

            // Waits for the move-attack to finish before removing the pawn.
            yield return pawn.MoveAttack(attackLocation, 0f, Ease.InQuad);
            pawn.KillPawn();
        }

        private float GetAttackWaitTime(Vector3 startPosition, Vector3 attackLocation)
        {
            float zDistance = Mathf.Abs(startPosition.z - attackLocation.z);
            float xDistance = Mathf.Abs(startPosition.x - 2.5f);

            // Adds 0.1 s per Z unit of travel and 0.4 s per X unit away from the column at X 2.5.
            // Example: a pawn at X 0.5, Z 1 attacking Z 4 waits 0.3 + 0.8 = 1.1 s.
            return (zDistance * 0.1f) + (xDistance * 0.4f);
        }

        private float GetKillWaitTime(Vector3 position, int direction)
        {
            float baseLocation = (direction > 0) ? this.topBaseZLocation : this.bottomBaseZLocation;

            float zDistance = Mathf.Abs(position.z - baseLocation);
            float xDistance = Mathf.Abs(position.x - 2.5f);

            // Counts distance from the attacked base, minus half a unit, so losers nearest that
            // base go first. Example: X 2.5, Z 2 with top Z 5 gives (3 - 0.5) * 0.1 = 0.25 s.
            return ((zDistance - 0.5f) * 0.1f) + (xDistance * 0.4f);
        }

        private void UnitVisualsLose(UnitVisuals unitVisuals, int direction)
        {
            Pawn[] pawns = unitVisuals.Squad.TakePawns(9, Vector3.zero);

            for (int i = 0; i < pawns.Length; i++)
            {
                // Copies the loop counter so each delayed callback kills its own pawn instead of
                // reading the shared counter after the loop has ended.
                int index = i;

                Routine.WaitForSeconds(GetKillWaitTime(pawns[i].transform.position, direction), () =>
                {
                    pawns[index].KillPawn();
                });
            }

            unitVisuals.StrengthIndicator.Instance.SetStrengthValue(0);
            unitVisuals.TriggerAbilityTrigger(null);
        }

        private void HeroVisualsWin(HeroVisuals heroVisuals, int direction)
        {
            Vector3 attackLocation = this.GetAttackLocation(heroVisuals.WorldPosition, direction);

            Routine.WaitForSeconds(this.GetAttackWaitTime(heroVisuals.WorldPosition, attackLocation), () =>
            {
                // The hero's pawn moves only once the delay has passed, and is killed from the
                // move's end event.
                heroVisuals.SpawnedPawn.MovePawn(attackLocation, Ease.InQuad).OnEndedEvent += () =>
                {
                    heroVisuals.SpawnedPawn.KillPawn();
                };
            });


            // Runs right away, before the delayed charge starts.
            heroVisuals.StrengthIndicator.Instance.SetStrengthValue(0);
            heroVisuals.TriggerAbilityTrigger(null);
        }

        private void HeroVisualsLose(HeroVisuals heroVisuals, int direction)
        {
            Routine.WaitForSeconds(this.GetKillWaitTime(heroVisuals.WorldPosition, direction), () =>
            {
                // Heroes are destroyed as a whole after the delay rather than pawn by pawn.
                heroVisuals.DestroyHero(null, false);
            });
        }

        private void BuildingVisualsLose(BuildingVisuals buildingVisuals, int direction)
        {
            // The delay is measured from the building object's own transform, so buildings join
            // the same distance-ordered wave as units.
            Routine.WaitForSeconds(this.GetKillWaitTime(buildingVisuals.BuildingObject.transform.position, direction), () =>
            {
                buildingVisuals.DestroyBuilding(null);
            });
            
        }
    }
}
