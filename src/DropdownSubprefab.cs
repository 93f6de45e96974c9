using Pelsara.Framework.SubPrefab;
using TMPro;

/// <summary>
/// Subprefab for the dropdown.
/// </summary>
public class DropdownSubprefab : SubPrefab<TMP_Dropdown> {}
