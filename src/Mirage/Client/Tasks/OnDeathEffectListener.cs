/*
 * Result-driven listener for OnDeathTriggeredResult that plays the non-looping OnDeath trigger
 * effect. It reports a related effect only when the unit's ability, or the hero's ability if there
 * are no unit visuals, triggers on death.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class OnDeathEffectListener : GenericOnResultEffectListener<OnDeathTriggeredResult>
    {
        protected override bool IsLooping => false;
        protected override VisualEffectsPoolDataItem EffectType => VisualEffectsPoolDataItem.OnDeathAbilityTrigger;

        protected override bool HasRelatedEffect()
        {
            // Unit visuals take precedence: when they exist, the hero is never checked, even if
            // the unit's ability does not match.
            if (unitVisuals != null)
            {
                return unitVisuals.Item.Ability != null && unitVisuals.Item.Ability.TriggerType == AbilityTriggerType.OnDeath;
            }

            return heroVisuals != null && heroVisuals.Item.Ability != null && heroVisuals.Item.Ability.TriggerType == AbilityTriggerType.OnDeath;
        }
    }
}
