/*
 * Pawn pool items are keyed by UnitType, so the controller can return a prefab for a given unit
 * type.
 */
using Pelsara.Mirage.Configs.Units;

namespace Pelsara.Mirage.Pooling
{
	[UnityEngine.CreateAssetMenu(menuName = "ScriptableObject/PawnPoolData", fileName = "PawnPoolData")]
	public class PawnPoolController : BaseStormboundPoolController<PawnPoolDataItem, UnitType> { }

	public class PawnPoolDataItem : BaseStormboundPoolData<UnitType> { }
}
