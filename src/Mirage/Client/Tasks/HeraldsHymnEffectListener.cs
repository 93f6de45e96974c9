/*
 * Plays a hymn that heals several heroes. ShowEffect spawns one aura at AffectedTile whose
 * lifetime spans the whole sequence, then heal effects on every tile in AffectedTiles, then a heal
 * popup per tile using the matching AffectedTileData entry. After that it calls onFinished, and
 * only then spawns command effects on the same tiles. Unlike the other listeners there is no empty
 * check: with no affected tiles the loops do nothing, but the aura still spawns. AbilityIterator
 * is raised at the start and lowered before the command phase.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// When a command occurs, an effect spawns on one tile, and heals a bunch of heroes.
    /// </summary>
    public class HeraldsHymnEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float effectToHealTime = 1f;
        [SerializeField]
        private float healToPopupTime = 1f;
        [SerializeField]
        private float popupToFinishTime = 1f;
        [SerializeField]
        private float finishToCommandTime = 1f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(
                ShowEffect(gameResult, onFinished)
                );
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var finalLocation = Vector3.zero;

            gameResult.AbilityIterator++;
            finalLocation = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            //Get the position to play our final effect at.
            SpawnEffectAtPosition(finalLocation, Pooling.VisualEffectsPoolDataItem.HeraldsHymnAffected, 0.1f, 0, effectToHealTime + healToPopupTime + popupToFinishTime + finishToCommandTime);

            yield return new WaitForSeconds(effectToHealTime);

            //Spawn the heal effect over each one of the heroes healed.
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // Each heal effect lasts exactly until its popup appears.
                SpawnEffectAtTile(gameResult.AffectedTiles[i], Pooling.VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0, healToPopupTime);
            }

            yield return new WaitForSeconds(healToPopupTime);

            //Show each individual value on each healed hero.
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var tile = gameResult.AffectedTiles[i];
                // AffectedTileData is indexed in step with AffectedTiles, so entry i is the amount
                // shown on tile i.
                var value = gameResult.AffectedTileData[i];
                var pos = visualsManager.Reference.GetTileVisuals(tile).transform.position;
                ShowIconPopup(Pooling.EffectIconPoolDataItem.Heal, pos, value, 0);
            }

            yield return new WaitForSeconds(popupToFinishTime);

            // The caller is released here, but the routine keeps running for the command phase
            // below.
            onFinished.Invoke();

            yield return new WaitForSeconds(finishToCommandTime);

            // The counter stays raised for effectToHealTime + healToPopupTime + popupToFinishTime
            // + finishToCommandTime, which is 4 s with the defaults. That includes the 1 s after
            // onFinished has been called.
            gameResult.AbilityIterator--;

            //Show the command guys.
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                SpawnEffectAtTile(gameResult.AffectedTiles[i], Pooling.VisualEffectsPoolDataItem.GenericCommandAffected, 0.1f, 0, 1f);
            }
        }
    }
}
