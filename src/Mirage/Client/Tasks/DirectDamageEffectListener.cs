/*
 * Shows one direct-damage hit at AffectedTile, a damage popup for AffectedTileDataAmount after
 * effectToPopupTime, and calls onFinished after popupToFinishTime. With the defaults the whole
 * sequence takes 0.7 s.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class DirectDamageEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float effectToPopupTime = 0.5f;
		[SerializeField]
		private float popupToFinishTime = 0.2f;
		
		public override bool ShowTrigger
		{
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			if (gameResult.AffectedTiles.Length == 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
			Vector3 lookDirection = Vector3.forward;
			// Effects for the remote player face the other way. The extra point passed to the
			// spawn is one unit back along z instead of forward.
			if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer)
			{
				lookDirection = -Vector3.forward;
			}
			// The trailing true and targetPosition + lookDirection give the spawn a point one unit
			// from the target along the chosen direction.
			SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.DirectDamageEffect, 0.1f, 0, 1, true, targetPosition + lookDirection);
			yield return new WaitForSeconds(effectToPopupTime);
			ShowIconPopup(EffectIconPoolDataItem.Damage, targetPosition, gameResult.AffectedTileDataAmount);
			yield return new WaitForSeconds(popupToFinishTime);
			onFinished();
		}
	}
}
