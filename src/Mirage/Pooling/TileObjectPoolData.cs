/*
 * Tile object pool items have no enum key and are looked up by list index or by item object.
 */
namespace Pelsara.Mirage.Pooling
{
	[UnityEngine.CreateAssetMenu(menuName = "ScriptableObject/TileObjectPoolData", fileName = "TileObjectPoolData")]
	public class TileObjectPoolController : BaseStormboundPoolController<TileObjectPoolDataItem> { }

	public class TileObjectPoolDataItem : BaseStormboundPoolData { }
}
