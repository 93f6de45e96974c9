/*
 * Asset type holding SeasonDataItem entries, created from the ScriptableObject/SeasonData menu.
 */
using UnityEngine;

using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Seasonal
{
    [CreateAssetMenu(
    menuName = "ScriptableObject/SeasonData",
    fileName = "SeasonData")]
    public class SeasonData : Enum<SeasonDataItem>
    {
   
    }
}
