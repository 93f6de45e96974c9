/*
 * Drives the board view of one Hero. On initialize it builds a HeroPawn from the hero's card
 * template and subscribes to the game result queue for strength, advance, push, activation,
 * destroy and conversion results, each filtered to this hero; on reset it unsubscribes and
 * destroys the pawn. Movement results become a grid world position, which is stored, copied to the
 * collider and the strength indicator, and passed to the pawn, whose completion event then runs
 * the result's finish callback. Destruction is put off while ability effect results from this hero
 * are still queued. resultTasks is filled only in OnCreate, so initialize and reset depend on it
 * having run.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.Graphics
{
    public class HeroVisuals : DataVisualizer<Hero>, IPointerDownHandler
    {
        protected ServiceReference<IGameService> gameService;
        private ServiceReference<ICardCollectionManager> cardCollectionManager;
        private ServiceReference<VisualsManager> visualsManager;
        /// <summary>
        /// Converts tile coordinates to world positions for both MoveUnit and MoveUnitInstant.
        /// </summary>
        private ServiceReference<IGrid> grid;

        /// <summary>
        /// Pawn owned by this visual: created in InstantiateVisuals, destroyed and nulled in
        /// ReleaseSpawnedVisuals, so it is null after a reset until the next initialize;
        /// DestroyHero and WaitForDestroyRoutine check for that.
        /// </summary>
        private HeroPawn spawnedPawn;
        private TileObjectResultTask[] resultTasks;
        /// <summary>
        /// Logical position of the hero; MoveUnit sets it before the pawn starts moving, so
        /// listeners see the destination while the pawn is still animating.
        /// </summary>
        private Vector3 worldPosition;
        /// <summary>
        /// Set by OnSpawn and by conversion: 0 degrees about Y for the local player, 180 otherwise.
        /// </summary>
        private Quaternion rotation;

        public HeroPawn SpawnedPawn => spawnedPawn;
        public Vector3 WorldPosition => worldPosition;
        public Quaternion Rotation => rotation;
        /// <summary>
        /// Read from Item.Controller on every access rather than cached.
        /// </summary>
        private PlayerType playerType { get { return Item.Controller.GetPlayerType(); } }

        [SerializeField] private Transform colliderObject;
        [SerializeField] private StrengthIndicatorSubPrefab strengthIndicator;

        public event Action<HeroVisuals> OnWorldPositionChanged;
        public event Action OnControllerChanged;
        public event Action<Action> OnAbilityTriggerActivated;
        public event Action OnDeath;
        public event Action OnStrenghtChanged;

        public StrengthIndicatorSubPrefab StrengthIndicator
        {
            get { return strengthIndicator; }
        }

        protected override void OnCreate()
        {
            // Child result tasks are collected once per object; each later hero initializes and
            // resets the same array.
            resultTasks = GetComponentsInChildren<TileObjectResultTask>();

            for (var i = 0; i < resultTasks.Length; i++) resultTasks[i].Create();

            // Set once per object lifetime, not per hero.
            strengthIndicator.Instance.SetMinStrengthValue(1);
        }

        protected override void OnInitialize(Hero target)
        {
            for (var i = 0; i < resultTasks.Length; i++) resultTasks[i].Initialize(target);

            // The pawn must exist before the SetPlayer call at the end of this method.
            InstantiateVisuals();

            var gameResultQueue = gameService.Reference.GameResultQueue;
            // Each handler is paired with IsResultForMe, so only results whose Hero is this Item
            // reach it; handlers that take an Action get a completion callback, which they hand on
            // to the pawn's move or kill completion.
            gameResultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectPushed>(OnTileObjectPushed, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectActivationCompleted>(OnHeroActivationCompleted, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectDestroyed>(OnHeroDestroyed, IsResultForMe);
            gameResultQueue.AddResultListener<TileObjectConverted>(OnTileObjectConverted, IsResultForMe);

            strengthIndicator.Instance.SetPlayerSide(playerType);
            spawnedPawn.SetPlayer(playerType);
        }

        protected override void OnReset()
        {
            for (var i = 0; i < resultTasks.Length; i++) resultTasks[i].Reset();

            var gameResultQueue = gameService.Reference.GameResultQueue;
            // Mirrors each AddResultListener call in OnInitialize with the same handler and
            // filter.
            gameResultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectPushed>(OnTileObjectPushed, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectActivationCompleted>(OnHeroActivationCompleted, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectDestroyed>(OnHeroDestroyed, IsResultForMe);
            gameResultQueue.RemoveResultListener<TileObjectConverted>(OnTileObjectConverted, IsResultForMe);

            // Passing true raises OnDeath before the pawn is destroyed.
            ReleaseSpawnedVisuals(true);
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
        {
            strengthIndicator.Instance.SetStrengthValue(gameResult.Strength);

            if (OnStrenghtChanged != null)
                OnStrenghtChanged();
        }

        private void OnTileObjectAdvanced(TileObjectAdvanced gameResult, Action onFinished)
        {
            var currentTile = gameResult.Tile;
            MoveUnit(currentTile, onFinished);
        }

        public void OnTileObjectConverted(TileObjectConverted gameResult)
        {
            // Example: if a remote player takes control, rotationY is 180; only the stored
            // rotation changes here, the pawn's transform is not rotated, while its side and the
            // indicator are refreshed through playerType.
            var rotationY = gameResult.NewController == gameService.Reference.LocalPlayer ? 0f : 180f;
            rotation = Quaternion.Euler(0f, rotationY, 0f);
            if (strengthIndicator != null)
                strengthIndicator.Instance.SetPlayerSide(playerType);
            spawnedPawn.SetPlayer(playerType);
            DispatchOnControllerChanged();
        }

        private void OnTileObjectPushed(TileObjectPushed gameResult, Action onFinished)
        {
            var currentTile = gameResult.Tile;
            MoveUnit(currentTile, onFinished);
        }

        private void OnHeroActivationCompleted(TileObjectActivationCompleted gameResult)
        {
            SpawnedPawn.LookForward();
        }

        public void MoveUnitInstant(Tile target)
        {
            // Sets position and places the pawn with no animation and no completion callback.
            var targetPosition = grid.Reference.CoordinatesToWorldPosition(target.Coordinates);
            UpdateWorldPosition(targetPosition);
            spawnedPawn.MovePawnInstant(targetPosition);
        }

        public void MoveUnit(Tile target, Action finishResult)
        {
            var targetPosition = grid.Reference.CoordinatesToWorldPosition(target.Coordinates);
            UpdateWorldPosition(targetPosition);
            // finishResult runs only when the pawn's move finishes, so the result is not done
            // until the animation ends.
            spawnedPawn.MovePawn(targetPosition).OnFinishedEvent += finishResult;
        }

        public void OnSpawn(Vector3 position, Quaternion rotation, Action finish)
        {
            // worldPosition must be updated first because the pawn transform is copied from it.
            UpdateWorldPosition(position);
            this.rotation = rotation;
            spawnedPawn.transform.position = worldPosition;
            spawnedPawn.transform.rotation = rotation;
            // Initial strength comes from Item.Strength, since no strength result has arrived yet.
            strengthIndicator.Instance.SetStrengthValue(Item.Strength);
            spawnedPawn.Spawn().OnEndedEvent += finish;
        }

        private void OnHeroDestroyed(TileObjectDestroyed gameResult, Action onFinished)
        {
            DestroyHero(onFinished);
        }

        public void DestroyHero(Action onFinished = null, bool ignoreAbilities = false)
        {
            // If any queued ability effect result still has this hero as its source and
            // ignoreAbilities is false, the kill is handed to WaitForDestroyRoutine and onFinished
            // is dispatched at once rather than after the death animation.
            var remainingAbilityEffectResults = gameService.Reference.GameResultQueue.RemainingGameResults.OfType<GenericAbilityEffectResult>();
            if (remainingAbilityEffectResults.Any(r => r.Source == Item) && !ignoreAbilities)
            {
                Routine.Start(WaitForDestroyRoutine());
                onFinished.Dispatch();
                return;
            }

            // With no pawn there is nothing to animate, so the visual is released immediately.
            if (spawnedPawn == null)
            {
                visualsManager.Reference.ReleaseHeroVisual(Item);
                onFinished.Dispatch();
                return;
            }

            // Otherwise the visual is released and onFinished runs only after the kill routine
            // ends.
            spawnedPawn.KillPawn().OnEndedEvent += () =>
            {
                visualsManager.Reference.ReleaseHeroVisual(Item);
                if (onFinished != null) onFinished();
            };
        }

        /// <summary>
        /// Polls once per second until no queued GenericAbilityEffectResult has this hero as its
        /// source. Example: if the last such result is processed 1.5 s in, the check at 1 s still
        /// finds it and the loop exits at the 2 s check.
        /// </summary>
        private IEnumerator WaitForDestroyRoutine(Action onFinished = null)
        {
            var resultQueue = gameService.Reference.GameResultQueue;
            bool waitForResult;
            waitForResult = resultQueue.RemainingGameResults.OfType<GenericAbilityEffectResult>().Any(r => r.Source == Item);
            
            while (waitForResult)
            {
                yield return new WaitForSeconds(1.0F);
                waitForResult = resultQueue.RemainingGameResults.OfType<GenericAbilityEffectResult>().Any(r => r.Source == Item);
            }
                

            // The pawn may have been released during the wait; then only the callback runs and the
            // visual is not released here.
            if (spawnedPawn == null)
            {
                onFinished.Dispatch();
                yield break;
            }

            spawnedPawn.KillPawn().OnEndedEvent += () =>
            {
                visualsManager.Reference.ReleaseHeroVisual(Item);
                onFinished.Dispatch();
            };
        }

        private void InstantiateVisuals()
        {
            // Replacing an existing pawn destroys it first and raises OnDeath.
            if (spawnedPawn != null)
                ReleaseSpawnedVisuals(true);

            var prefab = Item.CardTemplate.Visuals.TileObjectPoolType;
            var visualsInstance = Instantiate(prefab.Prefab);
            spawnedPawn = visualsInstance.GetComponent<HeroPawn>();
            // Passing false keeps the prefab's local transform relative to this object.
            spawnedPawn.transform.SetParent(transform, false);
        }

        /// <summary>
        /// Callers pass false to drop the pawn without raising OnDeath; calling it with no pawn
        /// only nulls the field.
        /// </summary>
        public void ReleaseSpawnedVisuals(bool dispatchEvent = true)
        {
            if (dispatchEvent) DispatchOnDeath();
            if (spawnedPawn != null) Destroy(spawnedPawn.gameObject);
            spawnedPawn = null;
        }

        public void UpdateWorldPosition(Vector3 newPosition)
        {
            worldPosition = newPosition;
            if (colliderObject != null) colliderObject.position = newPosition;
            // Reads SpawnedPawn.MoveSpeed, so a pawn must exist whenever the indicator is
            // assigned.
            if (strengthIndicator != null) strengthIndicator.Instance.UpdatePosition(worldPosition, SpawnedPawn.MoveSpeed);
            DispatchOnPositionChanged();
        }

        private void DispatchOnDeath()
        {
            if (OnDeath != null) OnDeath();
        }

        private void DispatchOnPositionChanged()
        {
            if (OnWorldPositionChanged != null) OnWorldPositionChanged(this);
        }

        /// <summary>
        /// With a subscriber, finishing is left to it by passing onFinished along; with none,
        /// onFinished is dispatched at once so the caller is not left waiting.
        /// </summary>
        public void TriggerAbilityTrigger(Action onFinished = null)
        {
            if (OnAbilityTriggerActivated != null) OnAbilityTriggerActivated(onFinished);
            else onFinished.Dispatch();
        }

        private void DispatchOnControllerChanged()
        {
            if (OnControllerChanged != null)
                OnControllerChanged();
        }

        /// <summary>
        /// Compares the result's hero to Item with ==.
        /// </summary>
        private bool IsResultForMe(IHeroResult gameResult)
        {
            return gameResult.Hero == Item;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Opens the detailed popup for the collection card with this hero's template Id, using
            // big card visuals outlined in the controller's colour and the hero's last tile.
            var card = cardCollectionManager.Reference.GetCard(Item.CardTemplate.Id);
            var visuals = visualsManager.Reference.GetCardVisuals(Item, CardVisuals.Size.Big);
            visuals.Outline.SetColor(Item.Controller.Color);
            visuals.Outline.EnableOutline(true);
            DetailedCardPopupWindow.Show(visuals, Item.LastTile, card);
        }

        public IEnumerator Push(Vector3 targetPosition, float duration)
        {
            // Tweens the pawn directly and updates the world position only after the tween
            // completes, unlike MoveUnit, so the collider and listeners keep the old position
            // during a push.
            var tween = spawnedPawn.transform.DOMove(targetPosition, duration);
            yield return tween.WaitForCompletion();
            UpdateWorldPosition(targetPosition);
        }

    }
}
