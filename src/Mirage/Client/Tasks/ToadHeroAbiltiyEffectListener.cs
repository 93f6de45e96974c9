/*
 * Plays a hero ability that may jump the hero to a second tile and then shows a heal on the
 * target. ShowEffect sets the shared targetPosition field, runs DoJump when there are at least two
 * affected tiles, and runs ShowHealEffect when the result carries a heal amount. Both sub-routines
 * are awaited in that order. Both read targetPosition, so it must be assigned before either
 * starts.
 */
namespace Pelsara.Mirage.Client.Tasks
{
	using DG.Tweening;
	using Pelsara.Framework.Core.ServiceLocator;
	using Pelsara.Framework.Routines;
	using Pelsara.Mirage.Graphics;
	using Pelsara.Mirage.Pooling;
	using Pelsara.Pooling;
	using System;
	using System.Collections;
	using System.Linq;
	using UnityEngine;
	using uiAudio = Pelsara.Framework.Audio;

	public class ToadHeroAbiltiyEffectListener : GenericEffectListener
	{
		public override bool ShowTrigger => true;

		[SerializeField]
		private float lookAtDuration = 0.1f;
		[SerializeField]
		private float animationToMoveTime = 0.3f;
		[SerializeField]
		private float movementDuration = 0.8f;
		[SerializeField]
		private Ease movementEase = Ease.InOutCubic;
		[SerializeField]
		private float moveToRotateBackTime = 0.3f;
		[SerializeField]
		private float healToPopupTime = 0.5f;
		[SerializeField]
		private float popupToFinishTime = 0.3f;
		[SerializeField]
		private uiAudio.AudioContext abilityAudio;
		[SerializeField]
		private uiAudio.AudioContext jumpAudio;

		private Vector3 targetPosition;

		public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// An empty affected-tile list finishes synchronously without animation.
			if (gameResult.AffectedTiles.Length == 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
		{
			//look at target
			targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
			// The iterator is raised for the jump and lowered again before the heal check, so that
			// check runs with the iterator back at its entry value.
			gameResult.AbilityIterator++;

			// With only one tile the target stays on AffectedTile and no jump happens. With two or
			// more, the target moves to the second tile.
			if (gameResult.AffectedTiles.Length > 1)
			{
				targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[1]).transform.position;
				Routine moveRoutine = Routine.Start(DoJump(gameResult));
				yield return moveRoutine;
			}

			gameResult.AbilityIterator--;
			if (gameResult.AffectedTileDataAmount > 0)
			{
				Routine healRoutine = Routine.Start(ShowHealEffect(gameResult));
				yield return healRoutine;
			}

			onFinished();
		}

		private IEnumerator DoJump(Results.GenericAbilityEffectResult gameResult)
		{
			HeroVisuals hero = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero);
			hero.SpawnedPawn.LookAtTarget(targetPosition, lookAtDuration);
			yield return new WaitForSeconds(lookAtDuration);
			//show effect
			TriggerHeroAbilityAnimation(gameResult.SourceTile);
			jumpAudio.Play();
			//wait
			yield return new WaitForSeconds(animationToMoveTime);
			//move
			var jump = DOTween.Sequence();
			// The tween moves the pawn transform directly over movementDuration with the
			// configured ease, independent of the pawn's own movement.
			jump.Append(hero.SpawnedPawn.transform.DOMove(targetPosition, movementDuration).SetEase(movementEase));
			jump.Play();

			// MoveSpeed is set for the jump's duration to match distance over time, for example 4
			// units over 0.8 seconds gives 5, and is restored afterwards.
			float defaultSpeed = hero.SpawnedPawn.MoveSpeed;
			float distance = Vector3.Distance(hero.SpawnedPawn.transform.position, targetPosition);
			hero.SpawnedPawn.MoveSpeed = distance / movementDuration;
			// The logical world position is updated to the destination at jump start, before the
			// tween has finished.
			hero.UpdateWorldPosition(targetPosition);
			yield return new WaitForSeconds(movementDuration);
			hero.SpawnedPawn.MoveSpeed = defaultSpeed;
			//look back
			Routine.WaitForSeconds(moveToRotateBackTime, delegate
			{
				hero.SpawnedPawn.LookForward(lookAtDuration);
			});
		}

		private IEnumerator ShowHealEffect(Results.GenericAbilityEffectResult gameResult)
		{
			abilityAudio.Play();
			// The pooled heal effect runs its own routine, which is not awaited; the popup timing
			// below starts at spawn.
			Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.HealEffectAffected, targetPosition + Vector3.up * 0.1f, Quaternion.identity).GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());

			yield return new WaitForSeconds(healToPopupTime);
			var amountToHeal = gameResult.AffectedTileDataAmount;

			ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, amountToHeal);

			//wait and finish
			yield return new WaitForSeconds(popupToFinishTime);
		}
	}
}
