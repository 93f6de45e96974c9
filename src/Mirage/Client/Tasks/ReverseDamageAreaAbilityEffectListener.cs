/*
 * Shows a reverse-damage area effect at the source tile. After effectToPopupTime it shows a damage
 * popup for AffectedTileDataAmount at AffectedTile, then calls onFinished after popUpToFinishTime.
 * With the defaults the sequence lasts 0.5 s.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class ReverseDamageAreaAbilityEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float effectToPopupTime = 0.3f;
		[SerializeField]
		private float popUpToFinishTime = 0.2f;

		public override bool ShowTrigger
		{
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			// An empty target list releases the caller at once, since the popup needs an affected
			// tile to place it.
			if (gameResult.AffectedTiles.Length == 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private System.Collections.IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.ReverseDamageArea, 0.1f);
			yield return new WaitForSeconds(effectToPopupTime);
			// The popup position is read after the first wait, from the affected tile rather than
			// the source tile where the effect was spawned.
			Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
			ShowIconPopup(EffectIconPoolDataItem.Damage, targetPosition, gameResult.AffectedTileDataAmount);
			yield return new WaitForSeconds(popUpToFinishTime);
			onFinished();
		}
	}
}
