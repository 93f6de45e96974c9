/*
 * Plays a dwarf hero's heal on the hero's own side. ShowEffect triggers the animation on
 * SourceTile, waits, spawns the base effect at the player position derived from SourceTile, then
 * shows a heal popup with AffectedTileDataAmount and finishes. A null AffectedTile ends at once;
 * otherwise AffectedTile is only checked and never used. With the default values the sequence
 * lasts 1.5 s.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class DwarfHeroAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float animationToEffectTime = 0.5f;
        [SerializeField]
        private float effectToPopupTime = 0.5f;
        [SerializeField]
        private float popupToFinishTime = 0.5f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTile == null)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(
                ShowEffect(gameResult, onFinished)
                );
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            TriggerHeroAbilityAnimation(gameResult.SourceTile);

            yield return new WaitForSeconds(animationToEffectTime);

            // The effect and the popup both use this position from the source tile, not from the
            // affected tile.
            var position = GetPlayerPositionFromTile(gameResult.SourceTile);

            SpawnEffectAtPosition(position, VisualEffectsPoolDataItem.DwarfHeroBaseEffect, 0.1f, 0, 1f);

            yield return new WaitForSeconds(effectToPopupTime);

            ShowIconPopup(Pooling.EffectIconPoolDataItem.Heal, position, gameResult.AffectedTileDataAmount, 0);

            yield return new WaitForSeconds(popupToFinishTime);

            onFinished.Invoke();
        }
    }
}
