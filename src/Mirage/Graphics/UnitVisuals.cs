using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// Shows one Unit on the board as a squad of pawns with a strength indicator, and mirrors the
    /// game results for this unit onto them. Its child tasks play its attacks, heals and death.
    /// </summary>
    public class UnitVisuals : DataVisualizer<Unit>
    {
        private ServiceReference<IGameService> gameService;
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGrid> grid;

        [SerializeField] private StrengthIndicatorSubPrefab strengthIndicator;

        private Squad squad;
        private TileObjectResultTask[] resultTasks;
        private Vector3 worldPosition;
        private Quaternion rotation;

        public Vector3 WorldPosition => worldPosition;
        public Quaternion Rotation => rotation;
        public Squad Squad => squad;
        public StrengthIndicatorSubPrefab StrengthIndicator => strengthIndicator;

        public event Action<UnitVisuals> OnWorldPositionChanged;
        public event Action OnControllerChanged;
        public event Action<Action> OnAbilityTriggerActivated;

        protected override void OnCreate()
        {
            squad = GetComponent<Squad>();
            resultTasks = GetComponentsInChildren<TileObjectResultTask>();

            for (var i = 0; i < resultTasks.Length; i++) resultTasks[i].Create();

            strengthIndicator.Instance.SetMinStrengthValue(1);
        }

        protected override void OnInitialize(Unit target)
        {
            for (var i = 0; i < resultTasks.Length; i++) resultTasks[i].Initialize(target);

            // Filtered by IsResultForMe, so results for other units on the shared queue are
            // ignored.
            var gameResultQueue = gameService.Reference.GameResultQueue;
            gameResultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectPushed>(OnTileObjectPushed, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectConverted>(OnTileObjectConverted, IsResultForMe);

            strengthIndicator.Instance.SetPlayerSide(target.Controller.GetPlayerType());
        }

        protected override void OnReset()
        {
            for (var i = 0; i < resultTasks.Length; i++) resultTasks[i].Reset();

            var gameResultQueue = gameService.Reference.GameResultQueue;
            gameResultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectPushed>(OnTileObjectPushed, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectConverted>(OnTileObjectConverted, IsResultForMe);

            squad.Clear();
        }

        /// <summary>
        /// Places the unit and spawns its squad; finish runs once the pawns have spawned.
        /// </summary>
        public void OnSpawn(Vector3 position, Quaternion rotation, Action finish)
        {
            this.rotation = rotation;
            transform.position = position;
            UpdateWorldPosition(position);
            UpdateStrengthIndicator();
            Routine.Start(squad.RequestResupply()).OnEndedEvent += finish;
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
        {
            strengthIndicator.Instance.SetStrengthValue(gameResult.Strength);
        }

        private void OnTileObjectAdvanced(TileObjectAdvanced gameResult, Action onFinished)
        {
            MoveUnit(gameResult.Tile, onFinished);
        }

        private void OnTileObjectPushed(TileObjectPushed gameResult, Action onFinished)
        {
            MoveUnit(gameResult.Tile, onFinished);
        }

        /// <summary>
        /// Shoves the squad to a point over the duration, for effects that push the unit before
        /// its result moves it there.
        /// </summary>
        public Routine OnTileObjectPushed(Vector3 targetPosition, float duration)
        {
            UpdateWorldPosition(targetPosition);
            return Routine.Start(squad.MoveSquad(duration));
        }

        private void MoveUnit(Tile target, Action onFinished)
        {
            UpdateWorldPosition(grid.Reference.CoordinatesToWorldPosition(target.Coordinates));
            // The queue waits until the pawns arrive.
            Routine.Start(squad.MoveSquad()).OnEndedEvent += onFinished;
        }

        private void OnTileObjectConverted(TileObjectConverted gameResult)
        {
            // Local player's units face 0 degrees and opponent units 180.
            var rotationY = gameResult.NewController == gameService.Reference.LocalPlayer ? 0f : 180f;
            rotation = Quaternion.Euler(0f, rotationY, 0f);
            strengthIndicator.Instance.SetPlayerSide(gameResult.NewController.GetPlayerType());
            squad.SetPlayer(gameResult.NewController.GetPlayerType());
            if (OnControllerChanged != null) OnControllerChanged();
        }

        public void UpdateStrengthIndicator()
        {
            strengthIndicator.Instance.SetStrengthValue(Item.Strength);
        }

        /// <summary>
        /// Hands the visuals back to the manager; they must not be used afterwards.
        /// </summary>
        public void ReleaseVisuals()
        {
            visualsManager.Reference.ReleaseUnitVisuals(Item);
        }

        /// <summary>
        /// With nobody listening for the trigger, onFinished runs at once.
        /// </summary>
        public void TriggerAbilityTrigger(Action onFinished = null)
        {
            if (OnAbilityTriggerActivated != null) OnAbilityTriggerActivated(onFinished);
            else onFinished.Dispatch();
        }

        private void UpdateWorldPosition(Vector3 newPosition)
        {
            worldPosition = newPosition;
            // The indicator travels at the pawns' speed, so it moves alongside them.
            strengthIndicator.Instance.UpdatePosition(worldPosition, Pawn.moveSpeed);
            if (OnWorldPositionChanged != null) OnWorldPositionChanged(this);
        }

        private bool IsResultForMe(IUnitResult gameResult)
        {
            return gameResult.Unit == Item;
        }
    }
}
