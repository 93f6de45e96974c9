/*
 * Sub-prefab wrapper typed to ButtonHighlight, with no members of its own.
 */
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Windows
{
    public class ButtonHighlightSubPrefab : SubPrefab<ButtonHighlight>
    {
    }
}
