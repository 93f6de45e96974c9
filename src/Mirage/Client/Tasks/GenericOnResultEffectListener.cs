/*
 * Keeps a pooled, animated effect on a unit or hero for as long as a related effect applies, and
 * plays a trigger animation whenever those visuals raise an ability trigger. Initialization spawns
 * the effect facing the local or remote side and subscribes to the visuals' position, controller
 * and trigger events, whose handlers move, re-orient or fire the effect. Resetting plays the end
 * animation, then unsubscribes, despawns and clears the shared fields. The flags isEffectActive,
 * isReset and isResetRequested let a reset that arrives mid-trigger wait until the trigger's
 * visual time has passed.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Time;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public abstract class GenericOnResultEffectListener<T> : TileObjectResultTask where T : GameResult, ITileObjectResult
    {
        /// <summary>
        /// Seconds between the ability trigger event and the "Trigger" animation.
        /// </summary>
        [SerializeField] private float startDelay = 0.5f;
        /// <summary>
        /// Seconds after the "Trigger" animation starts before the effect either loops or is
        /// removed.
        /// </summary>
        [SerializeField] private float visualDuration = 0.5f;
        /// <summary>
        /// Seconds after the "Trigger" animation starts before onFinished is called; this timer
        /// runs apart from visualDuration, so the caller may continue before or after the visual
        /// ends.
        /// </summary>
        [SerializeField] private float resultDuration = 0.5f;
        [SerializeField] private AudioContext onSpawnAudio;
        [SerializeField] private AudioContext onTriggerAudio;

        private ServiceReference<IGameService> gameService;

        /// <summary>
        /// Null when no effect is spawned; it stays set through the end animation and is cleared
        /// only after despawning.
        /// </summary>
        private PoolMember effect;
        private Animator effectAnimator;
        /// <summary>
        /// The running position tween, killed before a new one starts so that two tweens never
        /// write the position at once.
        /// </summary>
        private Tween currentTween;

        /// <summary>
        /// True from a trigger event until visualDuration after its animation; while it is true,
        /// ResetEffect only records a request.
        /// </summary>
        private bool isEffectActive;
        /// <summary>
        /// Set while the end sequence is waiting on the Reset state, so a second ResetEffect call
        /// does not start it again.
        /// </summary>
        private bool isReset;
        /// <summary>
        /// Set when a reset arrives during a trigger, so the effect is removed once the trigger ends.
        /// </summary>
        private bool isResetRequested;

        protected UnitVisuals unitVisuals;
        protected HeroVisuals heroVisuals;

        /// <summary>
        /// When true, the effect replays its spawn animation after each trigger instead of being
        /// removed.
        /// </summary>
        protected abstract bool IsLooping { get; }
        protected abstract VisualEffectsPoolDataItem EffectType { get; }
        /// <summary>
        /// Gates both spawning in OnInitialize and removal in OnReset.
        /// </summary>
        protected abstract bool HasRelatedEffect();

        private bool HasVisuals()
        {
            return unitVisuals != null || heroVisuals != null;
        }

        private const string SPAWN_EFFECT_TRIGGER = "Spawn";
        private const string START_EFFECT_TRIGGER = "Trigger";
        private const string END_EFFECT_TRIGGER = "Reset";

        /// <summary>
        /// The visuals are looked up before base initialization; the effect spawns only when the
        /// object has unit or hero visuals and the subclass reports a related effect.
        /// </summary>
        protected override void OnInitialize()
        {
            unitVisuals = GetComponent<UnitVisuals>();
            heroVisuals = GetComponent<HeroVisuals>();

            base.OnInitialize();

            if (!HasVisuals() || !HasRelatedEffect())
                return;

            StartEffect();
        }

        /// <summary>
        /// Uses the same gate as OnInitialize; if nothing was spawned, ResetEffect returns at its
        /// null check.
        /// </summary>
        public override void OnReset()
        {
            if (!HasVisuals() || !HasRelatedEffect())
                return;

            ResetEffect();
        }

        private void StartEffect()
        {
            // 0 degrees when the local player controls the object, 180 otherwise; if both kinds of
            // visuals exist, the hero's check runs last and its value wins.
            float yRotation = 0f;

            if (unitVisuals != null)
            {
                yRotation = unitVisuals.Item.Controller == gameService.Reference.LocalPlayer ? 0 : 180;
            }

            if (heroVisuals != null)
            {
                yRotation = heroVisuals.Item.Controller == gameService.Reference.LocalPlayer ? 0 : 180;
            }

            // Spawned at the origin; the position handlers treat the origin as "not placed yet"
            // and snap to the first reported position instead of tweening.
            effect = SimplePool.SpawnType<VisualEffectsPoolDataItem>(EffectType, Vector3.zero, Quaternion.Euler(0, yRotation, 0));
            effectAnimator = effect.GetComponent<Animator>();

            effectAnimator.SetTrigger(SPAWN_EFFECT_TRIGGER);
            onSpawnAudio.Play();
            
            // Every handler subscribed here assumes effect is set, so ResetEffect removes these
            // subscriptions before it clears the fields.
            if (unitVisuals != null)
            {
                unitVisuals.OnWorldPositionChanged += OnUnitPositionChanged;
                unitVisuals.OnControllerChanged += OnControllerChanged;
                unitVisuals.OnAbilityTriggerActivated += TriggerEffect;
            }

            if (heroVisuals != null)
            {
                heroVisuals.OnWorldPositionChanged += OnHeroPositionChanged;
                heroVisuals.OnControllerChanged += OnControllerChanged;
                heroVisuals.OnAbilityTriggerActivated += TriggerEffect;
            }
        }

        /// <summary>
        /// Replaying the spawn animation returns a looping effect to its idle state, ready for the
        /// next trigger.
        /// </summary>
        private void LoopEffect()
        {
            effectAnimator.SetTrigger(SPAWN_EFFECT_TRIGGER);
        }

        private void OnHeroPositionChanged(HeroVisuals visuals)
        {
            // The first position update after spawning moves the effect straight to the target;
            // later updates tween it there.
            if (effect.transform.position == Vector3.zero)
            {
                effect.transform.position = visuals.WorldPosition;
                return;
            }

            // Heroes pass their pawn's move speed so the effect keeps pace with the hero.
            TweenPosition(visuals.WorldPosition, visuals.SpawnedPawn.MoveSpeed);
        }

        private void OnUnitPositionChanged(UnitVisuals visuals)
        {
            if (effect.transform.position == Vector3.zero)
            {
                effect.transform.position = visuals.WorldPosition;
                return;
            }

            // Units use a fixed speed of 1.7 units per second; a 3.4-unit move takes 2 seconds.
            TweenPosition(visuals.WorldPosition, 1.7f);
        }

        /// <summary>
        /// Plays the end animation, then after 0.3 seconds copies the visuals' rotation and plays
        /// the spawn animation again, so the effect reappears facing the new controller's side.
        /// </summary>
        private void OnControllerChanged()
        {
            effectAnimator.SetTrigger(END_EFFECT_TRIGGER);
            Timer.StartTimer(0.3f, () =>
                                        {
                                            if (unitVisuals != null)
                                            {
                                                effect.gameObject.transform.rotation = unitVisuals.Rotation;
                                            }

                                            if (heroVisuals != null)
                                            {
                                                effect.gameObject.transform.rotation = heroVisuals.Rotation;
                                            }

                                            effectAnimator.SetTrigger(SPAWN_EFFECT_TRIGGER);
                                        });
        }

        /// <summary>
        /// The duration is distance divided by speed: 2 units at 4 units per second gives a 0.5
        /// second tween. The start point is captured once, so the 0-to-1 fraction always lerps
        /// along the same line.
        /// </summary>
        private void TweenPosition(Vector3 targetPosition, float moveSpeed)
        {
            if (currentTween != null)
            {
                currentTween.Kill();
            }

            Vector3 startPosition = effect.gameObject.transform.position;
            float duration = Vector3.Distance(startPosition, targetPosition) / moveSpeed;

            currentTween = DOTween.To(fraction =>
                                                  {
                                                      effect.gameObject.transform.position = Vector3.Lerp(startPosition, targetPosition, fraction);
                                                  }, 0, 1, duration).SetEase(Ease.InOutSine);
        }

        private bool IsResultMatch(T other)
        {
            return IsResultForMe(other);
        }

        /// <summary>
        /// Subscribed to the visuals' ability trigger; onFinished is called resultDuration after
        /// the trigger animation, which is startDelay + resultDuration after the event.
        /// </summary>
        private void TriggerEffect(Action onFinished)
        {
            isEffectActive = true;

            Routine.WaitForSeconds(startDelay, () =>
                                                 {
                                                     // If the effect was despawned during the start
                                                     // delay, the animation is skipped but onFinished
                                                     // still runs so the waiting caller goes on.
                                                     if (effectAnimator == null)
                                                     {
                                                         if (onFinished != null)
                                                         {
                                                             onFinished();
                                                         }

                                                         return;
                                                     }

                                                     effectAnimator.SetTrigger(START_EFFECT_TRIGGER);
                                                     onTriggerAudio.Play();
                                                     // With the default 0.5 second values, onFinished and
                                                     // the loop-or-remove decision both come 1 second
                                                     // after the trigger event.
                                                     Routine.WaitForSeconds(resultDuration, () =>
                                                                                                {
                                                                                                    if (onFinished != null)
                                                                                                    {
                                                                                                        onFinished();
                                                                                                    }
                                                                                                });
                                                     Routine.WaitForSeconds(visualDuration, () =>
                                                                                       {
                                                                                           isEffectActive = false;

                                                                                           // A non-looping effect is removed after its first
                                                                                           // trigger; a looping one is removed only when a
                                                                                           // reset was requested while the trigger ran.
                                                                                           if (IsLooping && !isResetRequested)
                                                                                           {
                                                                                               LoopEffect();
                                                                                           }
                                                                                           else
                                                                                           {
                                                                                               isResetRequested = false;
                                                                                               ResetEffect();
                                                                                           }
                                                                                       });
                                                 });
        }

        /// <summary>
        /// Returns if nothing is spawned or an end sequence is already running, and defers if a
        /// trigger is in progress.
        /// </summary>
        private void ResetEffect()
        {
            if (effect == null || isReset)
            {
                return;
            }

            if (isEffectActive)
            {
                isResetRequested = true;
                return;
            }

            // Set before the wait so that calls made during the end animation return early.
            isReset = true;

            effectAnimator.SetTrigger(END_EFFECT_TRIGGER);
            // The cleanup below runs in the callback passed to WaitForStateFinish for the Reset
            // state, so the effect stays visible through its end animation.
            effectAnimator.WaitForStateFinish(END_EFFECT_TRIGGER, () =>
                                                                  {
                                                                      if (unitVisuals != null)
                                                                      {
                                                                          unitVisuals.OnWorldPositionChanged -= OnUnitPositionChanged;
                                                                          unitVisuals.OnControllerChanged -= OnControllerChanged;
                                                                          unitVisuals.OnAbilityTriggerActivated -= TriggerEffect;
                                                                      }

                                                                      if (heroVisuals != null)
                                                                      {
                                                                          heroVisuals.OnWorldPositionChanged -= OnHeroPositionChanged;
                                                                          heroVisuals.OnControllerChanged -= OnControllerChanged;
                                                                          heroVisuals.OnAbilityTriggerActivated -= TriggerEffect;
                                                                      }

                                                                      SimplePool.Despawn(effect);

                                                                      if (currentTween != null)
                                                                          currentTween.Kill();

                                                                      // Clearing these fields returns to the no-effect
                                                                      // state, in which a later ResetEffect returns at
                                                                      // once.
                                                                      effect = null;
                                                                      effectAnimator = null;
                                                                      currentTween = null;
                                                                      isReset = false;
                                                                  });
        }
    }
}
