/*
 * Turns ability-effect results into timed visual sequences made of pooled particle effects, flying
 * bolts and icon popups placed at tile, player-base or UI positions. Each GenericEffectListener
 * subclass receives a result and an onFinished callback through OnResultActivated. It runs a
 * coroutine or promise chain and then calls onFinished to report that its sequence is done.
 * AffectedTiles and AffectedTileData are read as parallel arrays, so entry i of the data belongs
 * to tile i. FrozenEffectListener instead subscribes to freeze, defreeze, destroy and game-end
 * results on the shared GameResultQueue, and keeps a single pooled frozen effect for its own tile
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Pooling;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Promises;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// Plays one effect at a fixed world position, then marks every affected tile, then shows a
    /// damage popup per tile. With the default timings, onFinished fires about 1 s after
    /// activation, whatever the tile count.
    /// </summary>
    public class FloodingGatesEffectListener : GenericEffectListener
    {
        /// <summary>
        /// This is an absolute world position, not one derived from the source tile, so the opening
        /// effect always appears in the same spot.
        /// </summary>
        [SerializeField]
        private Vector3 effectPosition = new Vector3(2.5f, 2.5f, 2.5f);

        [SerializeField]
        private float effectToAreaTime = 0.5f;

        [SerializeField]
        private float areaToDamageTime = 0.5f;

        [SerializeField]
        private float damagePopupDelay = 0.1f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The player type is read once, before any waiting, and is handed to every activation
            // flag under the spawned effect.
            PlayerType playerType = gameResult.Player.GetPlayerType();
            var effect = (Component)SimplePool.SpawnType(VisualEffectsPoolDataItem.FloodingGates, effectPosition, Quaternion.identity);
            // The start routine runs on its own and is not awaited, so the first wait below
            // overlaps it.
            Routine.Start(effect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0.3f, 0.5f));

            // Passing true includes inactive children, so flags on disabled parts of the effect
            // are initialized as well.
            var activationFlags = effect.GetComponentsInChildren<ActivateOnPlayerType>(true);
            foreach (var flag in activationFlags)
            {
                flag.Initialize(playerType);
            }
            yield return new WaitForSeconds(effectToAreaTime);

            // Positions are cached so that the damage popups after the second wait land on the
            // same spots as the affected-tile effects.
            Vector3[] targetPositions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.FloodingGatesAffected, 0.05f);
            }

            yield return new WaitForSeconds(areaToDamageTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // The raw data value is shown as damage, so AffectedTileData must have at least as
                // many entries as AffectedTiles.
                ShowIconPopup(EffectIconPoolDataItem.Damage, targetPositions[i], gameResult.AffectedTileData[i]);
            }

            // Spawned effects and popups may still be animating when onFinished runs.
            onFinished.Invoke();
        }
    }

    public class FreezeEffectListener : GenericEffectListener
    {
        /// <summary>
        /// Tile coordinates are turned into world positions through the grid, not through tile
        /// visuals.
        /// </summary>
        private ServiceReference<IGrid> grid;

        [SerializeField]
        private float startDelay = 0.2f;

        [SerializeField]
        private float finishTime = 0.2f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The sequence is: startDelay, spawn on every tile, finishTime, onFinished. With the
            // defaults that totals 0.2 + 0.2 = 0.4 s; with no affected tiles it just waits and
            // finishes.
            Routine.WaitForSeconds(startDelay,
            () =>
            {
                for (int i=0;i<gameResult.AffectedTiles.Length;i++)
                {
                    Vector3 position = grid.Reference.CoordinatesToWorldPosition(gameResult.AffectedTiles[i].Coordinates);
                    var effect=SimplePool.SpawnType(VisualEffectsPoolDataItem.FreezeEffect, position, Quaternion.identity, 2f);
                    // Each pooled instance has its particle system started explicitly right after
                    // spawning.
                    effect.GetComponent<ParticleSystem>().Play();
                }

                Routine.WaitForSeconds(finishTime, onFinished);
            }
            );
        }
    }

    /// <summary>
    /// Bound to a single tile object and holds at most one frozen effect at a time.
    /// </summary>
    public class FrozenEffectListener : TileObjectResultTask
    {
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGameService> gameService;

        [SerializeField]
        private AudioContext defrozeAudio;

        /// <summary>
        /// frozenEffect and playFreezeEffect are always set together and cleared together; null
        /// means no frozen effect is showing.
        /// </summary>
        private PoolMember frozenEffect;
        private PlayFreezeEffect playFreezeEffect;

        protected override void OnInitialize()
        {
            GameResultQueue queue = gameService.Reference.GameResultQueue;
            // The IsResultForMe filter limits these handlers to results for this tile object.
            queue.AddResultListener<TileObjectFroze>(OnTileObjectFroze, IsResultForMe);
            queue.AddResultListener<TileObjectDefroze>(OnTileObjectDefroze, IsResultForMe);
            queue.AddResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsResultForMe);
            // GameEnded is registered without a filter, so every instance reacts to it.
            queue.AddResultListener<Client.Results.GameEnded>(OnGameEnded);
        }

        public override void OnReset()
        {
            GameResultQueue queue = gameService.Reference.GameResultQueue;
            // Removal must pass the same handler and filter pairs that OnInitialize registered.
            queue.RemoveResultListener<TileObjectFroze>(OnTileObjectFroze, IsResultForMe);
            queue.RemoveResultListener<TileObjectDefroze>(OnTileObjectDefroze, IsResultForMe);
            queue.RemoveResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsResultForMe);
            queue.RemoveResultListener<GameEnded>(OnGameEnded);

            // Clearing the effect on reset also plays the defroze audio if an effect was still
            // shown.
            DespawnFrozenEffect();
        }

        private void OnTileObjectFroze(TileObjectFroze gameResult, Action onFinished)
        {
            DisplayFrozenEffect(onFinished);
        }

        public void DisplayFrozenEffect(Action onFinished)
        {
            // Any existing effect is removed first, so a repeated freeze replaces the effect
            // instead of stacking a second one.
            DespawnFrozenEffect();

            // If tileObject is neither a Unit nor a Hero, this position stays at zero and the
            // effect spawns at the world origin.
            Vector3 effectPosition = Vector3.zero;
            {
                if (tileObject is Unit)
                {
                    UnitVisuals unitVisuals = visualsManager.Reference.GetUnitVisuals(tileObject as Unit);
                    // A dead unit gets no effect. onFinished is called immediately and both fields
                    // stay null, so a later defreeze resolves at once.
                    if (!unitVisuals.Item.IsAlive)
                    {
                        // Unit is already dead
                        onFinished();
                        return;
                    }
                    effectPosition = unitVisuals.WorldPosition;
                }
                else if (tileObject is Hero)
                {
                    HeroVisuals heroVisuals = visualsManager.Reference.GetHeroVisuals(tileObject as Hero);
                    if (!heroVisuals.Item.IsAlive)
                    {
                        // Unit is already dead
                        onFinished();
                        return;
                    }
                    effectPosition = heroVisuals.WorldPosition;
                }
            }
            
            // onFinished is passed to TriggerStartEffect, so completion is reported through the
            // effect's start call instead of here.
            frozenEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.FrozenState, effectPosition);
            playFreezeEffect = frozenEffect.GetComponent<PlayFreezeEffect>();
            playFreezeEffect.TriggerStartEffect(onFinished);
        }

        private void OnTileObjectDestroyed(TileObjectDestroyed gameResult, Action onFinished)
        {
            // Destruction follows the same path as a defreeze: the end effect plays, the effect is
            // despawned, then onFinished runs.
            PlayDefreezeEffect().Done(onFinished);
        }

        private void OnTileObjectDefroze(TileObjectDefroze gameResult, Action onFinished)
        {
            PlayDefreezeEffect().Done(onFinished);
        }

        private void OnGameEnded(GameEnded gameresult)
        {
            // The returned promise is ignored, because a game-end result carries no completion
            // callback.
            PlayDefreezeEffect();
        }

        private IPromise PlayDefreezeEffect()
        {
            // Resolves at once when no effect is showing. Otherwise it resolves only after the end
            // effect's callback has despawned the pooled object.
            Promise promise = new Promise();

            if (playFreezeEffect == null)
            {
                // Because of the field invariant, this call does nothing here apart from guarding
                // the state.
                DespawnFrozenEffect();
                promise.Resolve();
            }
            else
            {
                playFreezeEffect.TriggerEndEffect(() =>
                {
                    DespawnFrozenEffect();
                    promise.Resolve();
                });
            }

            return promise;
        }

        private void DespawnFrozenEffect()
        {
            if (frozenEffect == null)
            {
                return;
            }

            // The audio plays whenever a live effect is removed, including replacement by a new
            // freeze and reset.
            if (defrozeAudio != null)
            {
                defrozeAudio.Play(0);
            }

            frozenEffect.Despawn();
            // Clearing both references makes later despawn and defreeze calls no-ops.
            frozenEffect = null;
            playFreezeEffect = null;
        }
    }

    public class GenericGainManaBoltEffectListener : GenericEffectListener
    {
        private ServiceReference<IGrid> grid;

        [SerializeField]
        private AudioContext manaSpellAudio;

        [SerializeField]
        private AudioGroup manaGainReleaseAudio;

        [SerializeField]
        private AudioContext manaGainTravelAudio;

        /// <summary>
        /// Successive effects cycle through these offsets by index modulo 3, so amount 4 uses
        /// offsets 0, 1, 2, 0.
        /// </summary>
        private Vector3[] offsets = new Vector3[] {
            Vector3.zero,
            new Vector3(0.2f, 0f, 0.2f),
            new Vector3(-0.2f, 0f, 0.2f)
        };

        [SerializeField]
        private float buildingAnimationToEffectTime = 0.5f;

        [SerializeField]
        private float timeBetweenEffects = 0.3f;

        [SerializeField]
        private float effectToBoltTime = 0.5f;

        [SerializeField]
        private float boltDuration = 1f;

        [SerializeField]
        private float lastBoltToFinish = 0.3f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The building animation, and its wait, run only when the source tile holds a
            // building.
            if (gameResult.SourceTile.Building != null)
            {
                TriggerBuildingAbilityAnimation(gameResult.SourceTile);
                yield return new WaitForSeconds(buildingAnimationToEffectTime);
            }

            // currentOffset and i advance together. Each bolt waits timeBetweenEffects except the
            // last, which waits lastBoltToFinish. With amount 3 that is 0.3 + 0.3 + 0.3 = 0.9 s,
            // and with amount 0 the method finishes right after the optional building wait.
            for (int currentOffset = 0, i = 0; i < gameResult.GenericAmount; currentOffset++, i++)
            {
                // Each bolt runs in its own routine taking effectToBoltTime + boltDuration = 1.5
                // s, so bolts continue after onFinished.
                Routine.Start(ShowEffectToBolt(gameResult, offsets[currentOffset % offsets.Length]));
                float time = i == gameResult.GenericAmount - 1 ? lastBoltToFinish : timeBetweenEffects;
                yield return new WaitForSeconds(time);
            }

            onFinished();
        }

        /// <summary>
        /// Spawns a gain effect beside the source tile, waits, and then fires a bolt from the
        /// effect's exposed point to the player's UI position.
        /// </summary>
        private IEnumerator ShowEffectToBolt(GenericAbilityEffectResult gameResult, Vector3 offset)
        {
            Vector3 sourcePosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            PoolMember spawnedObject;
            SpawnEffectAtPosition(out spawnedObject,
                sourcePosition + offset, 
                VisualEffectsPoolDataItem.GenericGainManaEffect, 
                0.1f, 
                0f, 
                1f
            );
            yield return new WaitForSeconds(effectToBoltTime);

            // The bolt starts from the point exposed by the spawned effect's PositionGetter, not
            // from the raw spawn position.
            Vector3 boltSource = spawnedObject.GetComponent<PositionGetter>().ExposedPosition.position;
            PlayerType playerType = gameResult.Player.GetPlayerType();
            Vector3 playerPosition = GetWorldPositionFromUI(playerType);

            ManaDisplayController manaController = abilityEffectsService.Reference.LocalManaDisplayController;
            // The local display is the default; only RemotePlayer switches to the remote one.
            if (playerType == PlayerType.RemotePlayer)
            {
                manaController = abilityEffectsService.Reference.RemoteManaDisplayController;
            }
            // Each bolt calls AddPendingMana once before it flies and IncreaseManaValue once when
            // its routine finishes.
            manaController.AddPendingMana();
            Routine boltEffect = FireBolt(boltSource, playerPosition, 
                VisualEffectsPoolDataItem.GenericGainManaBolt, 
                0.5f, 
                0.1f, 
                0f, 
                boltDuration, 
                2f);
            boltEffect.OnFinishedEvent += manaController.IncreaseManaValue;
            // The arrival effect is timed by boltDuration instead of the bolt's finish event, so
            // it appears at the player position independently of that event.
            Routine.WaitForSeconds(boltDuration, () =>
                SpawnEffectAtPosition(playerPosition, VisualEffectsPoolDataItem.GenericManaGain, 0.1f, 0f, 1f)
            );
        }
    }

    public class DestroyDamageBoltListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // With no affected tiles, nothing is spawned and onFinished runs synchronously.
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }

            FireBolts(gameResult).Done(onFinished);
        }

        private IPromise FireBolts(GenericAbilityEffectResult gameResult)
        {
            Vector3 triggerPosition = Vector3.zero;
            // OnPlay bolts start from the player's base position; every other trigger type starts
            // them from the source tile.
            switch (gameResult.AbilityTriggerType)
            {
                case AbilityTriggerType.OnPlay:
                    triggerPosition = abilityEffectsService.Reference
                        .GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                    break;
                default:
                    triggerPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
                    break;
            }

            List<IPromise> waitHandles = new List<IPromise>();
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition =
                    visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // A tile with a base is not hit at the tile itself: the bolt flies to the player
                // base position of the base's owner instead.
                if (gameResult.AffectedTiles[i].Base != null)
                {
                    targetPosition = abilityEffectsService.Reference
                        .GetPlayerBasePosition(gameResult.AffectedTiles[i].Base.Controller.GetPlayerType());
                }

                // The bolt object spawns half a unit above the trigger point, while its routine
                // receives the unraised triggerPosition as the start.
                Vector3 spawnPos = triggerPosition + Vector3.up * 0.5f;
                PlayBoltEffect effect = SimplePool.SpawnType(
                    VisualEffectsPoolDataItem.GenericDamageBolt,
                    spawnPos,
                    Quaternion.identity).GetComponent<PlayBoltEffect>();

                // The data is negated for display. For example, -3 shows a Damage icon with value
                // 3, and 0 selects the Destroy icon with no value.
                int damage = gameResult.AffectedTileData[i] * -1;
                EffectIcon icon = SimplePool.SpawnType(
                    damage == 0 ? EffectIconPoolDataItem.Destroy : EffectIconPoolDataItem.Damage,
                    targetPosition,
                    Quaternion.identity).GetComponent<EffectIcon>();

                // Each tile gets a chain of bolt flight, then icon, then despawn. Promise.All
                // resolves when every chain has ended, so onFinished waits for all icons.
                waitHandles.Add(Promise.Routine(effect.TriggerStartEffectRoutine(triggerPosition, targetPosition, 0.3f, 0.5f, 2f))
                    .Then(() => damage == 0 ? icon.Show() : icon.ShowValue(damage))
                    .Then(() => icon.Despawn()));
            }

            return Promise.All(waitHandles);
        }
    }

    public class GenericAreaCommandListener : GenericEffectListener
    {
        [SerializeField]
        private float areaToAffectedTime = 0.4f;

        [SerializeField]
        private float affectedDuration = 0.5f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Area effect on the source tile, a wait, affected effects lasting affectedDuration,
            // then the same wait again. Defaults total 0.4 + 0.5 = 0.9 s.
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericCommandArea);

            yield return new WaitForSeconds(areaToAffectedTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // The last argument sets each affected effect's duration, and the following wait
                // uses the same value.
                SpawnEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.GenericCommandAffected, 0.1f, 0f, affectedDuration);
            }

            yield return new WaitForSeconds(affectedDuration);

            onFinished();
        }
    }

    public class GenericAreaDamageListener : GenericEffectListener
    {
        [SerializeField]
        private float areaToAffectedTime = 0.5f;

        [SerializeField]
        private float effectToPopupTime = 0.3f;
        
        [SerializeField]
        private float popUpToFinishTime = 0.2f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Defaults give 0.5 + 0.3 + 0.2 = 1.0 s from the area effect to onFinished.
            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.GenericDamageArea);

            yield return new WaitForSeconds(areaToAffectedTime);

            // Cached positions let the popup loop skip a second lookup of the tile visuals.
            Vector3[] targetPositions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.GenericDamageAffected);
            }

            yield return new WaitForSeconds(effectToPopupTime);


            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // The data value is shown as damage unchanged, unlike the negation in
                // DestroyDamageBoltListener.
                int power = gameResult.AffectedTileData[i];
                ShowIconPopup(EffectIconPoolDataItem.Damage, targetPositions[i], power);
            }
            yield return new WaitForSeconds(popUpToFinishTime);

            onFinished();
        }
    }

    public class GenericAreaDestroyListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowArea(gameResult, onFinished));
        }

        private IEnumerator ShowArea(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Vector3 position = Vector3.zero;
            position = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;

            // The area effect is spawned 0.1 above the source tile, and its routine runs unawaited
            // during the fixed 0.5 s wait.
            Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericDamageArea, position + (Vector3.up * 0.1f), Quaternion.identity).GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());
            yield return new WaitForSeconds(0.5f);

            // The sequence continues only after ShowAffected, whose last step yields the promise
            // covering every Destroy icon.
            yield return ShowAffected(gameResult);

            onFinished();
        }

        private IEnumerator ShowAffected(GenericAbilityEffectResult gameResult)
        {
            List<IPromise> showTargetWaitHandles = new List<IPromise>();
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                EffectIcon icon = SimplePool.SpawnType(EffectIconPoolDataItem.Destroy, targetPosition, Quaternion.identity).GetComponent<EffectIcon>();

                // Each icon despawns itself once its Show promise resolves.
                showTargetWaitHandles.Add(icon.Show()
                    .Then(() => icon.Despawn()));
            }

            yield return Promise.All(showTargetWaitHandles);
        }
    }

    public class GenericAreaHealListener : GenericEffectListener
    {
        [SerializeField]
        private float areaToImpactTime = 0.4f;

        [SerializeField]
        private float impactToPopupTime = 0.3f;
        
        [SerializeField]
        private float popupToFinishTime = 0.2f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The heal area starts at the position GetStartPosition derives from the result, not
            // necessarily at the source tile.
            Vector3 spawnPosition = GetStartPosition(gameResult);
            SpawnEffectAtPosition(spawnPosition,VisualEffectsPoolDataItem.GenericHealArea);

            // Defaults give 0.4 + 0.3 + 0.2 = 0.9 s from the area effect to onFinished.
            yield return new WaitForSeconds(areaToImpactTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                SpawnEffectAtTile(gameResult.AffectedTiles[i],VisualEffectsPoolDataItem.HealEffectAffected);
            }

            yield return new WaitForSeconds(impactToPopupTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                // Heal amounts are shown as given, one popup per affected tile.
                int power = gameResult.AffectedTileData[i];
                ShowIconPopup(EffectIconPoolDataItem.Heal, position, power);
            }
        
            yield return new WaitForSeconds(popupToFinishTime);

            onFinished();
        }
    }

    public class GenericBoltAreaSpawnListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // This finishes at once with no affected tiles, even though the bolt and the area only
            // use the source tile.
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }

            Routine.Start(FireBolt(gameResult, onFinished));
        }

        /// <summary>
        /// A bolt flies from the player's base to the source tile, then after 0.4 s the spawn area
        /// appears, and 0.5 s later onFinished runs. These are fixed timings with no serialized
        /// fields.
        /// </summary>
        private IEnumerator FireBolt(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            Vector3 sourcePosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());

            {
                PlayBoltEffect effect = SimplePool.SpawnType(
                    VisualEffectsPoolDataItem.GenericSpellBolt,
                    sourcePosition + Vector3.up * 0.5f,
                    Quaternion.identity).GetComponent<PlayBoltEffect>();
                // The bolt routine is not awaited; the fixed wait below sets the moment the area
                // appears.
                Routine.Start(effect.TriggerStartEffectRoutine(sourcePosition, targetPosition, 0.3f, 0.5f, 2f));
            }
            
            yield return new WaitForSeconds(0.4f);

            ShowArea(gameResult);

            yield return new WaitForSeconds(0.5f);

            onFinished();
        }

        private void ShowArea(GenericAbilityEffectResult gameResult)
        {
            Vector3 position = Vector3.zero;
            position = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            // The area effect sits 0.1 above the source tile, and its routine is started without
            // being awaited.
            Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericAreaSpawn, position + (Vector3.up * 0.1f), Quaternion.identity).GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());
        }
    }
}
