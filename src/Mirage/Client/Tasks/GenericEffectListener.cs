/*
 * Base class for listeners that play the visuals of an ability result. A subclass implements
 * OnResultActivated and must call onFinished once its sequence ends. VisualizeTrigger follows the
 * same rule for the trigger animation on the ability's source. The shared helpers work out world
 * positions from tiles, bases and the mana UI icon. They also spawn pooled effects, bolts, chains,
 * status effects and number popups, and most of them return a Routine that callers can wait on, or
 * null when nothing was started. All visuals go through the service references, so those services
 * must resolve when a helper is called.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
	using System;
	using Results;

	public abstract class GenericEffectListener : AbilityEffectResultTask {
		// Server
		protected ServiceReference<IGameService> gameService;
		// UI
		protected ServiceReference<VisualsManager> visualsManager;
		protected ServiceReference<Framework.UserInterface.IWindowService> windowService;
		protected ServiceReference<IAbilityEffectsService> abilityEffectsService;
		protected ServiceReference<CameraController> cameraController;
		protected ServiceReference<CameraEffects> cameraEffects;

		public abstract bool ShowTrigger { get; }

		// Called when an ability is fired
		public abstract void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished);

		/// <summary>
		/// Only OnActivate and OnPlay triggers animate. Every path calls onFinished once: either
		/// directly, or by handing it to the source's TriggerAbilityTrigger, which then owns
		/// completion. A missing source or source tile finishes at once.
		/// </summary>
		public void VisualizeTrigger(GenericAbilityEffectResult gameResult, Action onFinished) {
			switch (gameResult.AbilityTriggerType) {
				case AbilityTriggerType.OnActivate:
				case AbilityTriggerType.OnPlay:
					if (gameResult.SourceTile == null || gameResult.Source == null) {
						onFinished();
						return;
					}

					if (gameResult.Source != null) {
						Hero hero = gameResult.Source as Hero;
						Unit unit = gameResult.Source as Unit;

						// The source is tried as a unit first and then as a hero. If it is
						// neither, or its visuals are not registered, control falls through and
						// finishes immediately.
						if (unit != null && visualsManager.Reference.ExistsUnitVisuals(unit)) {
							visualsManager.Reference.GetUnitVisuals(unit).TriggerAbilityTrigger(onFinished);

							return;
						}

						if (hero != null && visualsManager.Reference.ExistsHeroVisuals(hero)) {
							visualsManager.Reference.GetHeroVisuals(hero).TriggerAbilityTrigger(onFinished);

							return;
						}
					}

					onFinished();
					break;
				default:
					onFinished();
					break;
			}
		}

		/// <summary>
		/// Returns null for a tile with no hero, so callers must check for null before waiting on
		/// the result.
		/// </summary>
		protected Routine TriggerHeroAbilityAnimation(Tile tile) {
			return tile.Hero == null ? null : TriggerHeroAbilityAnimation(tile.Hero);
		}

		protected Routine TriggerHeroAbilityAnimation(Hero hero) {
			return visualsManager.Reference.GetHeroVisuals(hero).SpawnedPawn.TriggerAbilityAnimation();
		}

		/// <summary>
		/// Returns null when the tile holds no building. Otherwise it returns the building object's
		/// animation routine.
		/// </summary>
		protected Routine TriggerBuildingAbilityAnimation(Tile tile) {
			return tile.Building == null
				? null
				: visualsManager.Reference.GetBuildingVisuals(tile.Building).BuildingObject.TriggerAbilityAnimation();
		}

		/// <summary>
		/// The aim coroutine is wrapped in Routine.Start so it begins running now. The result is
		/// null when the tile has no building.
		/// </summary>
		protected Routine RotateBuildingAimingPart(Tile tile, Vector3 target) {
			return tile.Building == null
				? null
				: Routine.Start(visualsManager.Reference.GetBuildingVisuals(tile.Building).BuildingObject.RotateAimPart(target));
		}

		protected Routine ResetBuildingAimingPart(Tile tile) {
			return tile.Building == null
				? null
				: Routine.Start(visualsManager.Reference.GetBuildingVisuals(tile.Building).BuildingObject.ResetAimPart());
		}

		/// <summary>
		/// For an empty tile the anchor is Vector3.zero. A tile with a base uses the base's
		/// strength indicator raised by 0.1. Any other occupied tile uses its controller's base
		/// position from the effects service, lowered by 0.5.
		/// </summary>
		protected Vector3 GetPlayerPositionFromTile(Tile tile) {
			if (tile.TileObject == null) return Vector3.zero;

			if (tile.Base != null) {
				return visualsManager.Reference.GetBaseVisuals(tile.Base).GetComponent<BaseStrengthIndicator>()
					      .IndicatorPosition.position + Vector3.up * .1f;
			} else {
				return abilityEffectsService.Reference.GetPlayerBasePosition(tile.TileObject.Controller.GetPlayerType()) -
				       Vector3.up * .5f;
			}
		}

		/// <summary>
		/// Returns false if either tile is empty, so two empty tiles never count as the same
		/// player.
		/// </summary>
		protected bool IsPlayerTheSame(Tile a, Tile b) {
			if (a.TileObject == null || b.TileObject == null) return false;

			return a.TileObject.Controller.GetPlayerType() == b.TileObject.Controller.GetPlayerType();
		}

		/// <summary>
		/// The object a is read without a null check, so it must be non-null. Only tile b may be
		/// empty.
		/// </summary>
		protected bool IsPlayerTheSame(TileObject a, Tile b) {
			if (b.TileObject == null) return false;

			return a.Controller.GetPlayerType() == b.TileObject.Controller.GetPlayerType();
		}

		protected bool IsTileObjectFromPlayer(Tile tile, PlayerType playerType) {
			if (tile.TileObject == null) return false;

			return tile.TileObject.Controller.GetPlayerType() == playerType;
		}

		/// <summary>
		/// Takes the tile's visual transform position and passes the remaining arguments through
		/// unchanged.
		/// </summary>
		protected Routine SpawnEffectAtTile(Tile tile, VisualEffectsPoolDataItem effect,
											float verticalOffset = 0.1f, float delay = 0f, float duration = 1f) {
			var position = visualsManager.Reference.GetTileVisuals(tile).transform.position;
			return SpawnEffectAtPosition(position, effect, verticalOffset, delay, duration);
		}

		protected Routine SpawnEffectAtPosition(Vector3 position, VisualEffectsPoolDataItem effect,
												float verticalOffset = 0.1f, float delay = 0f, float duration = 1f,
												bool lookAt = false,
												Vector3 lookAtPosition = default(Vector3)) {
			// A null effect still returns a timer for delay + duration, so the caller's timing
			// stays the same. For example, delay 0.2 and duration 1 wait 1.2 seconds.
			if (effect == null) return Routine.WaitForSeconds(duration + delay);

			var spawn = SimplePool.SpawnType(effect, position + Vector3.up * verticalOffset, Quaternion.identity);
			// The look target's y is replaced by the spawn's own height. This turns the effect
			// only around the vertical axis and stops it tilting.
			if (lookAt) {
				spawn.transform.LookAt(new Vector3(lookAtPosition.x,
					spawn.transform.position.y, lookAtPosition.z));
			}

			var effectRoutine = spawn.GetComponent<PlayAbilityEffect>()
				.TriggerStartEffectRoutine(delay, duration);
			return Routine.Start(effectRoutine);
		}

		/// <summary>
		/// This overload also returns the pooled instance through obj, so the caller can move it or
		/// despawn it while the effect plays.
		/// </summary>
		protected Routine SpawnEffectAtPosition(out PoolMember obj, Vector3 position,
												VisualEffectsPoolDataItem effect,
												float verticalOffset = 0.1f, float delay = 0f, float duration = 1f,
												bool lookAt = false,
												Vector3 lookAtPosition = default(Vector3)) {
			var spawn = SimplePool.SpawnType(effect, position + Vector3.up * verticalOffset, Quaternion.identity);
			if (lookAt) {
				spawn.transform.LookAt(new Vector3(lookAtPosition.x,
					spawn.transform.position.y, lookAtPosition.z));
			}

			var effectRoutine = spawn.GetComponent<PlayAbilityEffect>()
				.TriggerStartEffectRoutine(delay, duration);
			var routine = Routine.Start(effectRoutine);
			obj = spawn;
			return routine;
		}

		/// <summary>
		/// OnPlay results start at the acting player's base position. Every other trigger starts at
		/// the source tile's visuals, so SourceTile must be set for those.
		/// </summary>
		protected Vector3 GetStartPosition(GenericAbilityEffectResult gameResult) {
			var startPosition = Vector3.zero;

			switch (gameResult.AbilityTriggerType) {
				case AbilityTriggerType.OnPlay:
					startPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
					break;
				default: // For all the cards fired on the board
					startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
					break;
			}

			return startPosition;
		}

		/// <summary>
		/// Builds one position per affected tile, in the same order, so index i matches
		/// AffectedTiles[i] and AffectedTileData[i]. A tile with a base is aimed at the player
		/// anchor from GetPlayerPositionFromTile.
		/// </summary>
		protected Vector3[] GetTargetPositions(GenericAbilityEffectResult gameResult) {
			var targets = new Vector3[gameResult.AffectedTiles.Length];

			// Get all bolt target positions
			for (var i = 0; i < targets.Length; i++) {
				targets[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

				if (gameResult.AffectedTiles[i].Base != null) {
					targets[i] = GetPlayerPositionFromTile(gameResult.AffectedTiles[i]);
				}
			}

			return targets;
		}

		/// <summary>
		/// Launches one pooled bolt and returns its flight routine. Both endpoints are raised by
		/// their vertical offsets before they are passed to PlayBoltEffect.
		/// </summary>
		protected Routine FireBolt(Vector3 startPosition, Vector3 targetPosition, VisualEffectsPoolDataItem effect,
								   float startVerticalOffset = .5f, float targetVerticalOffset = .1f,
								   float delay = 0f, float duration = 1f, float height = 2f,
								   bool useRelativeHeight = false, bool lookAt = false, bool useSpeed = false,
								   float speed = 1f, float minDuration = .5f) {
			if (useSpeed) {
				// With useSpeed, the given duration is replaced by distance / speed, floored at
				// minDuration. For example, distance 4 at speed 2 gives 2 seconds, and distance
				// 0.6 at speed 2 gives 0.3, which is raised to 0.5.
				duration = CalculateDuration(startPosition, targetPosition, speed, minDuration);
			}

			if (useRelativeHeight) {
				// The arc height becomes a factor of the distance. For example, height 0.6 over
				// distance 5 gives an arc 3 high.
				height *= Vector3.Distance(startPosition, targetPosition);
			}

			var spawn = SimplePool.SpawnType(effect, startPosition + Vector3.up * startVerticalOffset,
				Quaternion.identity);
			if (lookAt) {
				// Unlike the effect spawners, this look target keeps its raised height, so the
				// bolt can tilt toward it.
				spawn.transform.LookAt(targetPosition + Vector3.up * targetVerticalOffset);
			}

			return Routine.Start(spawn.GetComponent<PlayBoltEffect>()
				.TriggerStartEffectRoutine(
					startPosition + Vector3.up * startVerticalOffset, targetPosition +
					Vector3.up * targetVerticalOffset,
					delay, duration, height));
		}

		/// <summary>
		/// Fires one bolt per target from the same start and returns their routines in target
		/// order. With no targets it returns an empty array.
		/// </summary>
		protected Routine[] FireBolts(Vector3 startPosition, Vector3[] targetPositions,
									  VisualEffectsPoolDataItem effect,
									  float startVerticalOffset = .5f, float targetVerticalOffset = .1f,
									  float delay = 0f, float duration = 1f, float height = 2f,
									  bool useRelativeHeight = false, bool lookAt = false, bool useSpeed = false,
									  float speed = 1f, float minDuration = .5f) {
			var boltRoutines = new Routine[targetPositions.Length];

			// The variable named max actually holds a sum that is divided by the count. All bolts
			// therefore share the mean duration: per-target durations of 1 and 2 give 1.5 for each
			// bolt.
			if (useSpeed) {
				var max = 0f;
				for (var i = 0; i < targetPositions.Length; i++) {
					max += CalculateDuration(startPosition, targetPositions[i], speed, minDuration);
				}

				duration = max / targetPositions.Length;
			}


			for (var i = 0; i < targetPositions.Length; i++) {
				// useSpeed is passed as false so FireBolt keeps the shared duration and does not
				// recompute it per bolt. useRelativeHeight is still applied per bolt, so arc
				// heights vary with distance.
				boltRoutines[i] = FireBolt(startPosition, targetPositions[i], effect, startVerticalOffset,
					targetVerticalOffset, delay, duration, height, useRelativeHeight, lookAt, false);
			}

			return boltRoutines;
		}

		/// <summary>
		/// The bolt flies to the world point under the player's mana icon. Pending mana is
		/// registered first, and the displayed value rises only when the bolt's routine finishes.
		/// The gain effect spawns at the target after the same duration. Nothing is returned, so
		/// callers cannot wait on this.
		/// </summary>
		protected void FireManaBolt(Vector3 startPosition, PlayerType playerType, float duration = 0f) {
			var targetPosition = GetWorldPositionFromUI(playerType);
			var manaDisplayController = abilityEffectsService.Reference.GetManaDisplayControllerForPlayer(playerType);

			manaDisplayController.AddPendingMana();

			FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.GenericGainManaBolt, .5f, .1f, 0f,
					duration)
				.OnFinishedEvent += manaDisplayController.IncreaseManaValue;

			Routine.WaitForSeconds(duration, () => {
				SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericManaGain, .1f, 0f);
			});
		}

		private float CalculateDuration(Vector3 startPosition, Vector3 targetPosition, float speed,
										float minDuration) {
			var distance = Vector3.Distance(startPosition, targetPosition);

			// A zero speed gives an infinite duration for any nonzero distance, so speed is
			// expected to be positive.
			return Mathf.Max(minDuration, distance / speed);
		}

		/// <summary>
		/// SPAWNS CHAINS BETWEEN OBJECTIVE
		/// </summary>
		protected Routine SpawnChains(Vector3 startPosition, Vector3 targetPosition, VisualEffectsPoolDataItem effect,
									  float startVerticalOffset = .2f,
									  float targetVerticalOffset = .2f, float delay = 0f, float duration = 1f) {
			// The chain object spawns at the raised start. ChainScaler stretches it between the
			// two raised endpoints, and PlayAbilityEffect drives its delay and lifetime.
			var component = SimplePool.SpawnType(effect, startPosition + Vector3.up * startVerticalOffset,
				Quaternion.identity);

			var chainScaler = component.GetComponent<ChainScaler>();
			chainScaler.SetStartAndEndPoint(startPosition + Vector3.up * startVerticalOffset,
				targetPosition + Vector3.up * targetVerticalOffset);


			var effectRoutine = component.GetComponent<PlayAbilityEffect>()
				.TriggerStartEffectRoutine(delay, duration);

			return Routine.Start(effectRoutine);
		}

		protected Routine SpawnStatusEffectAtTile(Tile tile, VisualEffectsPoolDataItem effect,
												  float verticalOffset = 0.1f, float delay = 0f) {
			var position = visualsManager.Reference.GetTileVisuals(tile).transform.position + Vector3.up * verticalOffset;
			var spawn = SimplePool.SpawnType(effect, position, Quaternion.identity);
			// PlayStatusEffect receives the tile itself, not just a position, along with the
			// delay.
			var effectRoutine = spawn.GetComponent<PlayStatusEffect>().TriggerStartEffectRoutine(tile, delay);
			return Routine.Start(effectRoutine);
		}

		/// <summary>
		/// Returns null without spawning when the amount is zero, except for the Destroy icon.
		/// Otherwise the icon spawns 0.5 above the position but stays inactive until the delay
		/// passes, although the reference is returned at once.
		/// </summary>
		protected EffectIcon ShowIconPopup(EffectIconPoolDataItem iconType, Vector3 position, int amount = 0,
										   float delay = 0f) {
			// No reason to spawn something if it has no affect
			if (iconType != EffectIconPoolDataItem.Destroy && amount == 0) {
				return null;
			}

			var spawn = SimplePool.SpawnType(iconType, position + Vector3.up * .5f, Quaternion.identity);
			var icon = spawn.GetComponent<EffectIcon>();

			icon.gameObject.SetActive(false);

			Routine.WaitForSeconds(delay, () => {
				IPromise promise = null;

				icon.gameObject.SetActive(true);

				if (iconType == EffectIconPoolDataItem.Damage && amount > 0) {
					// Damage amounts are shown as negative values, so a damage of 3 displays as
					// -3. Values that are already negative are left as they are.
					amount *= -1;
				}
				promise = icon.ShowValue(amount);

				if (promise != null) {
					// The icon returns itself to the pool once its value animation's promise
					// completes.
					promise.Done(() => icon.Despawn());
				}
			});

			return icon;
		}

		protected Routine PushEffect(Tile sourceTile, Tile targetTile, VisualEffectsPoolDataItem effect,
									 float effectDuration = 1f, float pushDuration = 1f) {
			var sourcePosition = visualsManager.Reference.GetTileVisuals(sourceTile).transform.position;
			var targetPosition = visualsManager.Reference.GetTileVisuals(targetTile).transform.position;

			// The effect is spawned facing the target tile. It is not awaited; only the push
			// routine is returned.
			SpawnEffectAtPosition(sourcePosition, effect, .1f, 0f, effectDuration, true, targetPosition);

			Routine pushRoutine = null;

			// If the source tile holds both a unit and a hero, both are pushed, but the hero's
			// routine replaces the unit's as the return value. The result is null when neither is
			// present.
			if (sourceTile.Unit != null) {
				pushRoutine = visualsManager.Reference.GetUnitVisuals(sourceTile.Unit).OnTileObjectPushed(targetPosition,
					pushDuration);
			}

			if (sourceTile.Hero != null) {
				pushRoutine = Routine.Start(visualsManager.Reference.GetHeroVisuals(sourceTile.Hero).Push(targetPosition,
					pushDuration));
			}

			return pushRoutine;
		}

		/// <summary>
		/// GETS THE WORLD POSITION FROM UI ELEMENT
		/// </summary>
		protected Vector3 GetWorldPositionFromUI(PlayerType playerType) {
			// Converts the mana icon's position to a screen point with the UI camera. It then
			// casts a ray from the active game camera through that point onto a horizontal plane.
			var manaIcon = abilityEffectsService.Reference.GetManaIconForPlayer(playerType);

			Vector3 manaUIPos = windowService.Reference.UICamera.WorldToScreenPoint(manaIcon.position);

			// Unity's Plane keeps the points where dot(normal, p) + d = 0. A distance of -10 with
			// an up normal is therefore the plane y = 10.
			return GetPositionFromScreenPoint(cameraController.Reference.ActiveCamera, manaUIPos, -10f);
		}

		protected Vector3 GetPositionFromScreenPoint(UnityEngine.Camera camera, Vector3 screenPoint, float distance) {
			var dist = 0f;
			var ray = camera.ScreenPointToRay(screenPoint);
			var plane = new Plane(Vector3.up, distance);
			// Raycast's success flag is ignored. A ray parallel to the plane leaves dist at 0 and
			// returns the ray origin, and a ray pointing away yields a negative dist, so the point
			// lies behind the camera.
			plane.Raycast(ray, out dist);
			return ray.origin + ray.direction * dist;
		}

		/// <summary>
		/// Works like GetPositionFromScreenPoint but takes viewport coordinates, where 0 to 1 spans
		/// the camera view.
		/// </summary>
		protected Vector3 GetPositionFromViewportPoint(UnityEngine.Camera camera, Vector3 ViewportPoint,
													   float distance) {
			var dist = 0f;
			var ray = camera.ViewportPointToRay(ViewportPoint);
			var plane = new Plane(Vector3.up, distance);
			plane.Raycast(ray, out dist);
			return ray.origin + ray.direction * dist;
		}

		protected void DoCameraShake(float strength, float duration) {
			// The same strength is applied on all three axes.
			cameraEffects.Reference.Shake(duration, Vector3.one * strength);
		}
	}
}
