/*
 * Result-driven listener for OnCombatTriggeredResult that plays the looping OnCombat trigger
 * effect. It reports a related effect only when the unit's ability, or the hero's ability if there
 * are no unit visuals, triggers on combat.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class OnCombatEffectListener : GenericOnResultEffectListener<OnCombatTriggeredResult>
    {
        protected override bool IsLooping => true;
        protected override VisualEffectsPoolDataItem EffectType => VisualEffectsPoolDataItem.OnCombatAbilityTrigger;

        protected override bool HasRelatedEffect()
        {
            // Unit visuals take precedence: when they exist, the hero is never checked, even if
            // the unit's ability does not match.
            if (unitVisuals != null)
            {
                return unitVisuals.Item.Ability != null && unitVisuals.Item.Ability.TriggerType == AbilityTriggerType.OnCombat;
            }

            return heroVisuals != null && heroVisuals.Item.Ability != null && heroVisuals.Item.Ability.TriggerType == AbilityTriggerType.OnCombat;
        }
    }
}
