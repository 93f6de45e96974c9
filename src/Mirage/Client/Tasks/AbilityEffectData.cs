/*
 * Asset type listed in Unity's Create menu; it adds no members to its base.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{

    [CreateAssetMenu(menuName = "ScriptableObject/Ability data", fileName = "AbilityEffectData")]
    public class AbilityEffectData : Enum<AbilityEffectResultTask>
    {
    }
}
