/*
 * A SubPrefab specialised for a TMP_Dropdown, adding no members of its own.
 */
using Pelsara.Framework.SubPrefab;
using TMPro;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class DropdownSubprefab : SubPrefab<TMP_Dropdown>
    {
    }
}
