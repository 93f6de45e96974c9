/*
 * Defines a ScriptableObject asset type, creatable from the asset menu, built on
 * Enum<QuestVisualizerConfigItem> and adding no members of its own.
 */
namespace Pelsara.Mirage.Quest
{
    using Pelsara.Framework.Enums;
    using UnityEngine;

    [CreateAssetMenu(menuName = "ScriptableObject/Visualizers/QuestConfig", fileName = "QuestVisualizerConfig")]
    public class QuestVisualizerConfig: Enum<QuestVisualizerConfigItem>
    {
    }
}
