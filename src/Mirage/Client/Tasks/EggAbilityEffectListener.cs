/*
 * Plays an egg building's ability as its own destruction. ShowEffect tells the source tile's
 * building visuals to run DestroyBuilding with the building object's AbilityAnimationTrigger,
 * plays one random clip from the optional audio group, and calls onFinished after effectTime. When
 * no tiles are affected, OnResultActivated finishes at once and the building is left untouched.
 */
using Pelsara.Framework.Audio;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class EggAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private AudioGroup audio;
        [SerializeField]
        private float effectTime = 0.5f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished.Invoke();
                return;
            }

            Pelsara.Framework.Routines.Routine.Start(
                ShowEffect(gameResult, onFinished)
                );
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var value = gameResult[AbilityEffectType.Destroy];

            var building = gameResult.SourceTile.Building;
            var buildingVisuals = visualsManager.Reference.GetBuildingVisuals(building);

            // The building's visuals are looked up from the source tile, so this destroys the
            // building that owns the ability, not any affected tile.
            buildingVisuals.DestroyBuilding(buildingVisuals.BuildingObject.AbilityAnimationTrigger);

            if(audio != null)
            {
                audio.PlayRandom();
            }

            yield return new WaitForSeconds(effectTime);

            onFinished.Invoke();
        }
    }
}
