/*
 * Asset type, creatable from the editor menu, holding a set of InfoPopupConfigItem entries as an
 * Enum.
 */
using UnityEngine;
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.UI.Widgets.Popups
{
    [CreateAssetMenu(menuName = "ScriptableObject/Info Popup Config", fileName = "InfoPopupConfig")]
    public class InfoPopupConfig : Enum<InfoPopupConfigItem>
    {
       
    }
}
