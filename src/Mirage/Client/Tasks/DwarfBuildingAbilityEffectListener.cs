/*
 * Animates a building that fires a bolt at one target and heals it. The building animation plays,
 * and after a delay a bolt flies from the source tile to AffectedTile. Once the bolt routine ends,
 * a heal effect appears, followed after another delay by a heal popup. onFinished is called right
 * after the popup with no trailing wait.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class DwarfBuildingAbilityEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float animationToBoltTime = 0.5f;
		[SerializeField]
		private float boltDuration = 1f;
		[SerializeField]
		private float effectToPopupTime = 0.3f;

		public override bool ShowTrigger
		{
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			// Both an empty target list and a missing source tile end immediately, since the bolt
			// needs both positions.
			if (gameResult.AffectedTiles.Length == 0 || gameResult.SourceTile == null)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
			Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
			TriggerBuildingAbilityAnimation(gameResult.SourceTile);
			yield return new WaitForSeconds(animationToBoltTime);
			// Yielding the returned routine makes the coroutine wait for the bolt to finish before
			// the impact effect is spawned.
			yield return FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.DwarfBuildingBolt, 0.5f, 0.1f, 0, boltDuration, 2, false, false, false, 1, 0.5f);
			SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0);
			yield return new WaitForSeconds(effectToPopupTime);
			ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, gameResult.AffectedTileDataAmount);
			onFinished();
		}
	}
}
