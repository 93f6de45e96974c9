/*
 * Marks a serialized blizzard ability result; it carries no data of its own.
 */
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("BlizzardAbilityActivatedResult")]
    public class BlizzardAbilityActivated : GameResult, IAbilityEffectResult
    {

    }
}
