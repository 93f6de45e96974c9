/*
 * Sends one pooled effect from the hero's tile to the result's AffectedTile. ShowEffect triggers
 * the hero ability animation and plays the optional audio. It then spawns the effect at the
 * source, starts the effect's start routine and a DOTween move with cubic ease-in, waits for the
 * move, and despawns the effect before calling onFinished. An empty AffectedTiles array finishes
 * at once, even though the move itself targets AffectedTile.
 */
using System;
using System.Collections;
using UnityEngine;
using Pelsara.Mirage.Client.Results;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Audio;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// When a command occurs, an effect travels from the hero to the affected tile.
    /// </summary>
    public class ConstructHeroAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private AudioContext abilityAudio;
        [SerializeField]
        private float moveDuration = 1f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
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
            TriggerHeroAbilityAnimation(gameResult.Source as Board.Hero);

            if(abilityAudio != null)
            {
                abilityAudio.Play();
            }

            var fromPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            var toPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            var effect = SimplePool.SpawnType<VisualEffectsPoolDataItem>(
                VisualEffectsPoolDataItem.ConstructHeroEffect,
                fromPosition,
                Quaternion.identity,
                0f);

            // This runs alongside the move tween and is not awaited here.
            Routine.Start(effect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0.1f, moveDuration));

            var moveSequence = DOTween.Sequence();
            moveSequence.Append(effect.transform.DOMove(toPosition, moveDuration).SetEase(Ease.InCubic));
            moveSequence.Play();

            // The sequence is already playing, so this 0.1 s overlaps the move instead of delaying
            // it. With the default moveDuration of 1, the two waits together last about 1 s.
            yield return new WaitForSeconds(0.1f);

            yield return moveSequence.WaitForCompletion();

            // The effect stays visible at the target for 0.1 s before it goes back to the pool.
            yield return new WaitForSeconds(0.1f);

            SimplePool.Despawn(effect);

            onFinished.Invoke();
        }
    }
}
