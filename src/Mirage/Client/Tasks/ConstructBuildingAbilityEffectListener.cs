/*
 * Animates a building ability that heals several tiles. The building's animation is triggered,
 * chains run from the start position to every affected tile, and heal effects and heal popups then
 * appear at each target after fixed delays. Timing comes only from WaitForSeconds, not from the
 * chain routines, and onFinished is called at the end of the coroutine.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class ConstructBuildingAbilityEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float chainsDuration = 1.5f;
		[SerializeField]
		private float startToImpactTime = 0.5f;
		[SerializeField]
		private float impactToPopupTime = 0.3f;
		[SerializeField]
		private float popupToFinishTime = 0.2f;

		public override bool ShowTrigger
		{
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			// A missing SourceTile also ends early, because both the building animation and the
			// chain start depend on it.
			if (gameResult.AffectedTiles.Length == 0 || gameResult.SourceTile == null)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowLink(gameResult, onFinished));
		}

		private System.Collections.IEnumerator ShowLink(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			TriggerBuildingAbilityAnimation(gameResult.SourceTile);

			Vector3 sourceTilePosition = GetStartPosition(gameResult);

			Vector3[] targetPositions = new Vector3[gameResult.AffectedTiles.Length];

			for (int i = 0; i < targetPositions.Length; i++)
			{
				targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
				// The returned chain routine is neither kept nor awaited. With the defaults the
				// three waits total 1.0 s while each chain lasts 1.5 s.
				SpawnChains(sourceTilePosition, targetPositions[i], VisualEffectsPoolDataItem.ConstructBuildingChain, 0.2f, 0.2f,0, chainsDuration);
			}

			yield return new UnityEngine.WaitForSeconds(startToImpactTime);

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0);
			}

			yield return new UnityEngine.WaitForSeconds(impactToPopupTime);

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				// Each popup amount comes from AffectedTileData at the same index as its target
				// position.
				ShowIconPopup(EffectIconPoolDataItem.Heal, targetPositions[i], gameResult.AffectedTileData[i]);
			}

			yield return new UnityEngine.WaitForSeconds(popupToFinishTime);

			onFinished();
		}
	}
}
