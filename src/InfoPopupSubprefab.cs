/*
 * Declares no members; all behavior comes from the generic SubPrefab base closed over InfoPopup.
 */
using UnityEngine;
using Pelsara.Framework.SubPrefab;
using Pelsara.Mirage.UI.Widgets.Popups;

public class InfoPopupSubprefab : SubPrefab<InfoPopup>
{
}
