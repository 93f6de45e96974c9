/*
 * Hero-ability listeners that each take a GenericAbilityEffectResult and an onFinished callback
 * and turn the result into a timed presentation of pawn animations, pooled effects, damage or heal
 * popups and card movements. In every class, OnResultActivated first checks whether there is
 * anything to show; if not, it calls onFinished right away, otherwise it starts a Routine
 * coroutine. Each coroutine steps through serialized delays with WaitForSeconds and calls
 * onFinished once. Some coroutines call it before the hero's ability loop has ended, so the next
 * result can begin while the hero is still animating. Visual helpers and services such as
 * visualsManager and windowService come from the GenericEffectListener base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Pooling;
using Obbetro;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	// ------------------------------------------
	// Lady Rime
	// ------------------------------------------
	
	public class LadyRimeAbiltiyEffectListener : GenericEffectListener
	{
		private ServiceReference<IGrid> grid;

		/// <summary>
		/// timeBetweenMana is the normal gap between bolt launches and manaFlightTime is how long
		/// each bolt flies; maxManaTime caps the whole volley by shrinking that gap.
		/// </summary>
		[SerializeField] private float timeBetweenMana = 0.2f;
		[SerializeField] private float manaFlightTime = 1f;
		[SerializeField] private float maxManaTime = 1.5f;
		
		/// <summary>
		/// These three delays separate the pawn animation start, the bolt volley, the heal popup
		/// and the onFinished call.
		/// </summary>
		[SerializeField] private float animationToEffectTime = 0.1f;
		[SerializeField] private float effectToPopupTime = 0.3f;
		[SerializeField] private float popupToFinishTime = 0.3f;
		
		public override bool ShowTrigger => true;
		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// GenericAmount is both this skip test and the number of bolts fired in BoltAndHeal,
			// so zero or a negative value finishes at once with no animation.
			int affectedTiles = gameResult.GenericAmount;
			if (affectedTiles <= 0)
			{
				onFinished();
				return;
			}

			Routine.Start(BoltAndHeal(gameResult, onFinished));
		}

		private IEnumerator BoltAndHeal(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// Ability loop 2 starts here and is stopped by the delayed callback after the last
			// bolt has landed.
			HeroPawn heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;
			heroPawn.StartAbilityLoop(2);
				
			yield return new WaitForSeconds(animationToEffectTime);

			PlayerType playerType = gameResult.Player.GetPlayerType();
			Vector3 startPoint = GetWorldPositionFromUI(playerType);
			
			int manaToGain = gameResult.GenericAmount;
			// Worked example with 5 mana and default timings: totalTime = 4 * 0.2 + 1 = 1.8, which
			// exceeds 1.5. manaDelay then becomes (1.5 - 1) / 4 = 0.125, so the last bolt launches
			// at 0.5 s and lands at exactly 1.5 s.
			float totalTime = (manaToGain - 1) * timeBetweenMana + manaFlightTime;

			float manaDelay = timeBetweenMana;
			if (totalTime > maxManaTime)
			{
				manaDelay = (maxManaTime - manaFlightTime) / (manaToGain - 1);
				
			}
			
			gameResult.AbilityIterator++;
			// The heal popup is placed at AffectedTile, while the bolts themselves fly to
			// SourceTile.
			Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

			// Each bolt runs as its own routine, so flights overlap. The loop waits manaDelay
			// between launches and a full manaFlightTime after the last one, so it ends when the
			// final bolt arrives.
			for (int i = 0; i < manaToGain; i++)
			{
				Routine.Start(FireBoltProjectile(gameResult));

				if (i < manaToGain - 1)
				{
					yield return new WaitForSeconds(manaDelay);	
				}
				else
				{
					yield return new WaitForSeconds(manaFlightTime);
				}
			}

			// The loop end is scheduled 0.3 s ahead without blocking, so the heal effect and popup
			// below play while the pawn is still looping.
			Routine.WaitForSeconds(0.3f, () =>
			{
				heroPawn.EndAbilityLoop(2);
				
			
			});
			SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0f, 1f);
			
			yield return new WaitForSeconds(effectToPopupTime);
			
			// The popup shows AffectedTileDataAmount, not the mana count used for the bolts.
			int healAmount = gameResult.AffectedTileDataAmount;
			ShowIconPopup(EffectIconPoolDataItem.Heal,
				targetPosition,
				healAmount);
			
			yield return new WaitForSeconds(popupToFinishTime);
			onFinished();
		}

		/// <summary>
		/// Each bolt plays a mana-gain burst at the player's UI-derived world point. It then spawns
		/// a pooled bolt 0.5 above that point and flies it to 1.2 units above the source tile,
		/// shrinking it from scale 2.5 to 0.5 over manaFlightTime. The same flight time is also
		/// passed to the pool spawn.
		/// </summary>
		private IEnumerator FireBoltProjectile(GenericAbilityEffectResult gameResult)
		{
			PlayerType playerType = gameResult.Player.GetPlayerType();
			Vector3 startPoint = GetWorldPositionFromUI(playerType);

			Vector3 targetPoint = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
			targetPoint += 1.2f * Vector3.up;

			SpawnEffectAtPosition(startPoint,
				VisualEffectsPoolDataItem.GenericManaGain, 
				0.1f, 0, 1f);

			Sequence sequence = DOTween.Sequence();
			

			PoolMember manaBolt = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericGainManaBolt,
				startPoint + Vector3.up * 0.5f,
				Quaternion.identity, manaFlightTime);
			manaBolt.transform.localScale = 2.5f * Vector3.one;
			// Append followed by Join makes the move and the scale run in parallel for the same
			// duration.
			sequence.Append(manaBolt.transform.DOMove(targetPoint, manaFlightTime));
			sequence.Join(manaBolt.transform.DOScale(0.5f, manaFlightTime));
			sequence.Play();
			yield return sequence.WaitForCompletion();
		}

		/// <summary>
		/// Finds where the camera ray through a screen point meets a horizontal plane. Unity's
		/// Plane(normal, distance) satisfies dot(normal, p) + distance = 0, so this plane sits at y
		/// = -distance. The Raycast return value is ignored; for a ray parallel to the plane the
		/// reported distance is 0, so the ray origin is returned.
		/// </summary>
		private Vector3 GetPositionFromScreenPoint(UnityEngine.Camera camera, Vector3 screenPoint, float distance)
		{
			float d = 0f;
			Ray ray = camera.ScreenPointToRay(screenPoint);
			Plane plane = new Plane(Vector3.up, distance);
			plane.Raycast(ray, out d);
			return ray.origin + ray.direction * d;
		}
	}

	public class RavenHeroAbilityEffectListener : GenericEffectListener
	{
		/// <summary>
		/// Defaults give 1 s of animation before the effects, 1 s more before onFinished, and a
		/// further 1 s before the pawn loop ends.
		/// </summary>
		[SerializeField] private float animationToEffectTime = 1f;
		[SerializeField] private float effectToFinishTime = 1f;
		[SerializeField] private float finishToAnimationEndTime = 1f;

		[SerializeField] private AudioContext AbilityAudio;
	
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
			HeroPawn heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;
			// Loops 3 and 4 are ended only after onFinished has run, finishToAnimationEndTime
			// later.
			heroPawn.StartAbilityLoop(3, 4);
			yield return new WaitForSeconds(animationToEffectTime);

			AbilityAudio.Play();
			
			Vector3[] tilePositions = new Vector3[gameResult.AffectedTiles.Length];
			
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				tilePositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
				
				// Random.Range(-1, 1f) uses the float overload, so each axis falls in [-1, 1].
				// Normalizing gives a ground-plane offset of length one, and endPos is passed to
				// the pooled effect spawn.
				Vector3 dir = new Vector3(UnityEngine.Random.Range(-1,1f),0,UnityEngine.Random.Range(-1,1f)).normalized;
				Vector3 endPos = tilePositions[i] + dir;
				SpawnEffectAtPosition(tilePositions[i],
					VisualEffectsPoolDataItem.RavenHeroAffected,
					0.1f, 0, 1f,
					true, endPos);
			}

			// onFinished runs before the pawn loop ends, so the caller can continue while the hero
			// is still animating.
			yield return new WaitForSeconds(effectToFinishTime);
			onFinished();
			yield return new WaitForSeconds(finishToAnimationEndTime);
			heroPawn.EndAbilityLoop(3, 4);
		}
	}

	public class RecruitHeroAbilityEffectListener : GenericEffectListener
	{
		private ServiceReference<ICardConfigManager> cardConfigManager;
		private ServiceReference<IGrid> grid;
		private ServiceReference<PlayerCardVisualsController> playerCardVisuals;
		
		[SerializeField] private float animationToShowTime = 0.5f;
		[SerializeField] private float showCardDuration = 1f;
		[SerializeField] private float ownCardToDeckTime = 1f;
		[SerializeField] private float enemyCardToDeckTime = 0.5f;
		[SerializeField] private float deckToFinishTime = 0.2f;

		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// GenericValue carries the JSON for the recruited card's template; an empty value
			// means there is no card to show.
			if (string.IsNullOrEmpty(gameResult.GenericValue))
			{
				onFinished();
				return;
			}

			// The card visuals are built at Small size before the coroutine starts, then shown and
			// grown to Big inside ShowEffect.
			JSONObject jsonObject = JSONObject.Create(gameResult.GenericValue);
			CardTemplate template = cardConfigManager.Reference.GenerateCardTemplate(jsonObject);
			CardVisuals visuals = visualsManager.Reference.GetCardVisuals(template, CardVisuals.Size.Small);
			Routine.Start(ShowEffect(gameResult, visuals, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, CardVisuals visuals, Action onFinished)
		{
			Vector3 uiPosition = grid.Reference.CoordinatesToUIPosition(gameResult.SourceTile.Coordinates);
			TriggerHeroAbilityAnimation(gameResult.SourceTile);
			yield return new WaitForSeconds(animationToShowTime);
			// The card appears at the source tile's UI position on the window root. It then rises
			// 200 UI units over 0.4 s, scaling to 0.8 and switching to Big size with an OutBack
			// ease.
			visuals.ShowAt(windowService.Reference.RectTransform, uiPosition, 0.2f, default, false, false, false, CardVisuals.Size.None, 0.5f);
			visuals.AnimateTo(0.4f, null, uiPosition + Vector3.up * 200f, Vector3.one * 0.8f, true, CardVisuals.Size.Big, 1f, Ease.OutBack, false);
			yield return new WaitForSeconds(showCardDuration);
			// The card's destination depends on the owner: the local player's cards go to the bin
			// controller's anchor, and other players' cards fly off screen.
			if (gameResult.Player.GetPlayerType() == PlayerType.LocalPlayer)
			{
				// Send to own deck
				yield return LocalPlayerCardExit(visuals);

			}
			else
			{
				// Send to enemy deck
				yield return RemotePlayerCardExit(visuals);
			}

			onFinished();
		}

		/// <summary>
		/// A slot is inserted in the bin first, and after a 0.01 s pause the card animates to the
		/// bin's CardAnchor. The card visuals are released only after deckToFinishTime has also
		/// passed.
		/// </summary>
		private IEnumerator LocalPlayerCardExit(CardVisuals visuals)
		{
			// Get bin position
			playerCardVisuals.Reference.BinController.InsertCard();
			yield return new WaitForSeconds(0.01f);
			
			yield return visuals.AnimateTo(ownCardToDeckTime, playerCardVisuals.Reference.BinController.CardAnchor, null, Vector3.one * .7f, false, CardVisuals.Size.None, -1f, Ease.OutExpo, false).WaitForCompletion();
			
			yield return new WaitForSeconds(deckToFinishTime);
			
			visualsManager.Reference.ReleaseCardVisuals(visuals);
		}
		
		/// <summary>
		/// The card flies to the fixed UI point (-600, 1300) while shrinking to 0.4, and is
		/// released once that tween completes.
		/// </summary>
		private IEnumerator RemotePlayerCardExit(CardVisuals visuals)
		{
			// Get enemy deck position
			yield return visuals.AnimateTo(enemyCardToDeckTime, null, new Vector3(-600, 1300), Vector3.one * .4f, true, CardVisuals.Size.None, -1f, Ease.InQuad, false).WaitForCompletion();
			
			visualsManager.Reference.ReleaseCardVisuals(visuals);
		}
		
	}

	public class RodentHeroAbilityEffectListener : GenericEffectListener
	{
		/// <summary>
		/// With defaults, onFinished fires 1.1 s after start (0.3 + 0.8), before the ability loop
		/// ends at 1.6 s.
		/// </summary>
		[SerializeField] private float animationToEffectTime = 0.3f;
		[SerializeField] private float effectDuration = 1f;
		[SerializeField] private float effectToFinishTime = 0.8f;
		
		[SerializeField] private AudioContext abilityAudio;
	
		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			if (gameResult.AffectedTiles.Length == 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowAbility(gameResult, onFinished));
		}

		private IEnumerator ShowAbility(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			HeroPawn heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;
			heroPawn.StartAbilityLoop(3, 4);
			
			yield return new WaitForSeconds(animationToEffectTime);
			
			abilityAudio.Play();
			// One effect is spawned per affected tile in the same frame, so all of them play in
			// parallel for effectDuration.
			Routine[] coroutines = new Routine[gameResult.AffectedTiles.Length];
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				coroutines[i] = SpawnEffectAtTile(gameResult.AffectedTiles[i], 
					VisualEffectsPoolDataItem.RodentHeroAffected,
					0.1f, 0, effectDuration);
			}
			// This is scheduled after the initial wait, so the loop ends effectDuration +
			// animationToEffectTime after that point, which is 1.6 s after start with defaults.
			Routine.WaitForSeconds(effectDuration + animationToEffectTime, () =>
			{
				heroPawn.EndAbilityLoop(3, 4);
			});

			yield return new WaitForSeconds(effectToFinishTime);
			onFinished();
		}
	}

	public class SatyrHeroAbilityEffectListener : GenericEffectListener
	{
		private ServiceReference<IGrid> grid;
		private ServiceReference<PlayerCardVisualsController> playerCardVisuals;
		
		[SerializeField] private float animationToCardTime = 0.5f;
		[SerializeField] private float cardPopupDuration = 0.4f;
		[SerializeField] private float cardPopupToMoveTime = 0.8f;
		[SerializeField] private float playerCardMoveDuration = 0.5f;
		[SerializeField] private float opponentCardMoveDuration = 0.5f;
		/// <summary>
		/// moveToFinishTime has no initializer, so the final pause is 0 unless a value is
		/// serialized.
		/// </summary>
		[SerializeField] private float moveToFinishTime;

		public override bool ShowTrigger => true;

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			if (string.IsNullOrEmpty(gameResult.GenericValue))
			{
				onFinished();
				return;
			}
			// GenericValue is split as a comma-separated list of card ids, and only the first id
			// is shown.
			string[] cardGUIDs = gameResult.GenericValue.Split(',');
			
			Card card = ClientModel<Card>.FromId(cardGUIDs[0]);
			// Persistent card visuals are used because, for the local player, the visuals are
			// handed over to the hand controller instead of being released.
			CardVisuals visuals = visualsManager.Reference.GetPersistentCardVisuals(card);
			Routine.Start(ShowEffect(gameResult, visuals,onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, CardVisuals visuals, Action onFinished)
		{
			Vector3 uiPosition = grid.Reference.CoordinatesToUIPosition(gameResult.SourceTile.Coordinates);
			TriggerHeroAbilityAnimation(gameResult.SourceTile);
			yield return new WaitForSeconds(animationToCardTime);
			visuals.ShowAt(windowService.Reference.RectTransform, uiPosition, 0.2f, default, false, false, false, CardVisuals.Size.None, 0.5f);
			visuals.AnimateTo(cardPopupDuration, null, uiPosition + Vector3.up * 200f, Vector3.one * 0.8f, true, CardVisuals.Size.Big, 1f, Ease.OutBack, false);
			yield return new WaitForSeconds(cardPopupToMoveTime);
			if (gameResult.Player.GetPlayerType() == PlayerType.LocalPlayer)
			{
				// Send to own deck
				yield return LocalPlayerCardExit(visuals);
			}
			else
			{
				// Send to enemy deck
				yield return RemotePlayerCardExit(visuals);
			}
			yield return new WaitForSeconds(moveToFinishTime);
			onFinished();
		}

		private IEnumerator LocalPlayerCardExit(CardVisuals visuals)
		{
			// The hand controller takes ownership of the visuals and animates them over
			// playerCardMoveDuration; the coroutine only waits for that same duration.
			playerCardVisuals.Reference.HandVisualsController.AddNewCard(visuals, playerCardMoveDuration);
			yield return new WaitForSeconds(playerCardMoveDuration);
		}
		
		/// <summary>
		/// An opponent's card flies to the fixed UI point (0, 1300), shrinks to 0.4, and is
		/// released after the tween.
		/// </summary>
		private IEnumerator RemotePlayerCardExit(CardVisuals visuals)
		{
			yield return visuals.AnimateTo(opponentCardMoveDuration, null, new Vector3(0, 1300), Vector3.one * .4f, true, CardVisuals.Size.None, -1f, Ease.InQuad, false).WaitForCompletion();
			
			visualsManager.Reference.ReleaseCardVisuals(visuals);
		}
	}

	public class SiegeDragonAbilityEffectListener : GenericEffectListener
	{
		[SerializeField] private float animationToEffectTime = 0.5f;
		/// <summary>
		/// pushToEffectTime has no initializer, so it contributes 0 to the push wait unless a value
		/// is serialized.
		/// </summary>
		[SerializeField] private float pushToEffectTime;
		[SerializeField] private float effectToPopupTime = 0.3f;
		[SerializeField] private float popupToFinishTime = 0.5f;
		[SerializeField] private float pushEffectDuration = 1f;

		[Header("Camera Shake")] [SerializeField]
		private float shakeAmount = 0.5f;

		[SerializeField] private float shakeDuration = 1f;
		[SerializeField] private float perUnitDelay = 0.1f;

		[SerializeField] private AudioGroup abilityAudio;
		[SerializeField] private VisualEffectsPoolDataItem flyEffect;
		[SerializeField] private VisualEffectsPoolDataItem damageEffect;
		[SerializeField] private VisualEffectsPoolDataItem pushEffect;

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

			// The result is indexed by effect type. Only the move data is treated as optional; the
			// push and damage data are used directly below.
			IAbilityEffectData damageEffectData = gameResult[AbilityEffectType.Damage];
			IAbilityEffectData moveEffectData = gameResult[AbilityEffectType.Move];
			IAbilityEffectData pushEffectData = gameResult[AbilityEffectType.Push];
			
			HeroVisuals heroVisuals = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero);
			// When the move data lists at least two tiles, the hero first walks to the second one.
			// The coroutine then polls each frame until MoveUnit's callback sets moveFinished.
			if (moveEffectData != null && moveEffectData.AffectedTiles.Count > 1)
			{
				yield return new WaitForSeconds(0.2f);

				bool moveFinished = false;
				
				heroVisuals.MoveUnit(moveEffectData.AffectedTiles[1], () =>
				{
					moveFinished = true;
				});

				while (!moveFinished)
				{
					yield return null;
				}
			}
			
			heroVisuals.SpawnedPawn.TriggerAbilityAnimation();
			
			if (abilityAudio != null)
			{
				abilityAudio.PlayRandom();
			}

			yield return new WaitForSeconds(animationToEffectTime);

			DoCameraShake(shakeAmount, shakeDuration);
			
			// affectedMappings records each pushed tile's landing tile; only tiles that actually
			// moved get an entry.
			Dictionary<Tile, Tile> affectedMappings = new Dictionary<Tile, Tile>();
			
			// Tiles with no TileObject count as free for push resolution.
			List<Tile> freeTiles =
				ClientModel<Tile>.GetAll().Where(t => t.TileObject == null).ToList();

			// Each pushed tile steps along the player's Direction while the next coordinate is
			// free. Each step frees the tile it leaves and occupies the one it enters, so later
			// entries see earlier pushes. Example with dir (0,1): a unit at (2,3), with (2,4) and
			// (2,5) free and (2,6) occupied, maps to (2,5). Processing order therefore matters for
			// units in the same column.
			for (int i = 0; i < pushEffectData.AffectedTiles.Count; i++)
			{
				Tile affectedTile = pushEffectData.AffectedTiles[i];
				IntVector2 dir = gameResult.Player.Direction;

				Tile front = affectedTile;
				Tile currentTile = affectedTile;
				
				do
				{
					IntVector2 nextPos = front.Coordinates + dir;
					currentTile = freeTiles.FirstOrDefault(t => t.Coordinates == nextPos);
					if (currentTile != null)
					{
						freeTiles.Add(front);
						freeTiles.Remove(currentTile);
						front = currentTile;
					}
				}
				while (currentTile != null);
				
				if (front != affectedTile)
				{
					affectedMappings[affectedTile] = front;
				}
			}
			
			int maxPushDistance = 0;
			List<Routine> coroutines = new List<Routine>();
			foreach (var kvp in affectedMappings.Keys)
			{
				Tile startTile = kvp;
				Tile endTile = affectedMappings[kvp];

				// Distance is measured on y only; in the example above it is 2. maxPushDistance
				// keeps the longest push.
				int distance = Math.Abs(endTile.Coordinates.y - startTile.Coordinates.y);
				maxPushDistance = maxPushDistance < distance ? distance : maxPushDistance;

				TileObject to = startTile.TileObject;
				
				// Both duration arguments scale with distance, so longer pushes animate
				// proportionally longer.
				coroutines.Add(
					PushEffect(startTile, endTile,
					VisualEffectsPoolDataItem.PushGraphics, 
					pushEffectDuration * distance,
					pushEffectDuration * distance));
			}

			// Damage starts one step before the longest push ends. With defaults and a longest
			// push of 2, the wait is 0 + 1 * 1 = 1 s. When nothing moved, maxPushDistance is 0 and
			// the sum falls below pushToEffectTime.
			yield return new WaitForSeconds(pushToEffectTime + pushEffectDuration * (maxPushDistance - 1));

			for (int i = 0; i < damageEffectData.AffectedTiles.Count; i++)
			{
				// The impact point comes from unit or hero visuals. For any other object type it
				// stays at the default world origin.
				TileObject to = damageEffectData.AffectedTiles[i].TileObject;

				Vector3 impactPos = default;
				
				if (to is Unit)
				{
					impactPos = visualsManager.Reference.GetUnitVisuals(to as Unit).WorldPosition;
				}

				if (to is Hero)
				{
					impactPos = visualsManager.Reference.GetHeroVisuals(to as Hero).WorldPosition;
				}
				
				SpawnEffectAtPosition(impactPos, 
					VisualEffectsPoolDataItem.PushDamageHit,
					0.1f, 0, 1f);

				// GetAmount(i) pairs each damaged tile with its own damage value by index.
				ShowIconPopup(EffectIconPoolDataItem.Damage, impactPos, damageEffectData.GetAmount(i));
			}
			// Both delays run back to back, since no popup is shown between them here.
			yield return new WaitForSeconds(effectToPopupTime);
			
			yield return new WaitForSeconds(popupToFinishTime);
			onFinished();
		}
	}

	public class SirenHeroAbilityEffectListener : GenericEffectListener
	{
		[SerializeField] private float animationToEffectTime = 0.5f;
		[SerializeField] private float effectToPopupTime = 0.3f;
		[SerializeField] private float popupToFinishTime = 0.5f;

		[SerializeField] private AudioGroup abilityAudio;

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
			// The hero's ability animation and a random clip from the audio group start together,
			// before the charm effect.
			TriggerHeroAbilityAnimation(gameResult.SourceTile);
			if (abilityAudio != null)
			{
				abilityAudio.PlayRandom();
			}
			yield return new WaitForSeconds(animationToEffectTime);

			// Only the single AffectedTile receives the charm effect and the damage popup, even
			// though the skip test checks the whole AffectedTiles array.
			Vector3 tilePosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
			SpawnEffectAtPosition(tilePosition, 
				VisualEffectsPoolDataItem.SirenHeroCharmed,
				0.1f, 0, 1f);

			yield return new WaitForSeconds(effectToPopupTime);
			
			ShowIconPopup(EffectIconPoolDataItem.Damage, tilePosition, gameResult.AffectedTileDataAmount);
				
			yield return new WaitForSeconds(popupToFinishTime);
			onFinished();
		}
	}
}
