/*
 * Plays an elixir effect at the first affected tile and links it by chains to every other affected
 * tile. Heal effects and heal popups then appear on all of them. Four configurable waits, 1 s each
 * by default, separate the stages, so the default sequence runs about four seconds before
 * onFinished.
 */
using System.Collections;
using UnityEngine;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BoostingElixerEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float effectToChainTime = 1f;

        [SerializeField]
        private float chainsDuration = 1f;

        [SerializeField]
        private float chainsToHealTime = 1f;

        [SerializeField]
        private float healToPopupTime = 1f;

        [SerializeField]
        private float popupToFinishTime = 1f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Vector3[] positions = new Vector3[gameResult.AffectedTiles.Length];
            // Index 0 is the source of the elixir and of the chains, so the result needs at least
            // one affected tile for this indexing.
            positions[0] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[0]).transform.position;
            SpawnEffectAtPosition(positions[0], VisualEffectsPoolDataItem.BoostingElixer, 0.1f, 0, 2.5f);
            yield return new WaitForSeconds(effectToChainTime);

            // The loop starts at 1 so the first tile does not chain to itself. It fills positions
            // for the remaining tiles, which the later loops reuse.
            for (int i = 1; i < gameResult.AffectedTiles.Length; i++)
            {
                positions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                // chainsDuration is passed to SpawnChains and is not waited on here; the next wait
                // is chainsToHealTime.
                SpawnChains(positions[0], positions[i], VisualEffectsPoolDataItem.KindredsGraceChain, 0.2f, 0.2f, 0f,
                    chainsDuration);
            }

            yield return new WaitForSeconds(chainsToHealTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // Heal effects include the first tile as well as the chained ones.
                SpawnEffectAtPosition(positions[i], VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0);
            }
            yield return new WaitForSeconds(healToPopupTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                ShowIconPopup(EffectIconPoolDataItem.Heal, positions[i], gameResult.AffectedTileData[i]);
            }

            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();
        }
    }
}
