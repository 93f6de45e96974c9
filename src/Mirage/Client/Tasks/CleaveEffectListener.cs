/*
 * Plays an inspector-chosen effect at the source tile, then damage popups at the positions from
 * GetTargetPositions, and finishes after popupTimeToFinish.
 */
using System.Collections;
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara;

namespace Pelsara.Mirage.Client.Tasks
{
    public class CleaveEffectListener : GenericEffectListener
    {
        private ServiceReference<IGrid> grid;

        [SerializeField]
        private VisualEffectsPoolDataItem effectType;

        [SerializeField]
        private float effectDuration = 1.5f;

        [SerializeField]
        private float startToEffectTime = 1f;

        [SerializeField]
        private float effectToPopupTime = 1f;

        [SerializeField]
        private float popupTimeToFinish = 0.2f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // effectType comes from the inspector rather than being fixed in code, and
            // effectDuration (1.5 s by default) is passed with it.
            SpawnEffectAtTile(gameResult.SourceTile, effectType, 0.0f, 0f, effectDuration);
            // Popups start startToEffectTime later (1 s by default), before the 1.5 s effect has
            // run out.
            yield return new WaitForSeconds(startToEffectTime);

            // These positions are indexed like AffectedTiles and AffectedTileData, so all three
            // must line up.
            Vector3[] targetPositions = GetTargetPositions(gameResult);
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                ShowIconPopup(EffectIconPoolDataItem.Damage, targetPositions[i], gameResult.AffectedTileData[i]);
            }

            // With defaults, the total is 1 + 0.2 = 1.2 s.
            yield return new WaitForSeconds(popupTimeToFinish);
            onFinished();
        }
    }
}
