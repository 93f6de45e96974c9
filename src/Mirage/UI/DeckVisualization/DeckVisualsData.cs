/*
 * A creatable asset type; all its behaviour comes from the generic Enum base.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.DeckVisualization
{
    [CreateAssetMenu(menuName = "ScriptableObject/Deck Data", fileName = "DeckVisualsData")]
    public class DeckVisualsData : Framework.Enums.Enum<DeckVisualsDataItem>
    {
    }
}
